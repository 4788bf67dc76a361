/*
 * Shows the player's finishing place after a derby. On stacking it looks up the player car's rank,
 * sends a completion or failure analytics event, and shows a place sprite, with stars for places 1
 * to 3. A place without a sprite goes straight to the general game over menu, and so does the next
 * button.
 */
using UnityEngine;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using RenviRel.Gameplay.GameModes.Derby;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gameplay.Mission;

namespace RenviRel.Gui.Menus {
    public class EndPositionMenu : Menu {
        public Button ButtonNext;
        public SpriteRenderer SpriteEndPosition;
        public SpriteRenderer SpriteDisqualificationPosition;
        public Sprite[] EndPositionSprites;
        public float GameOverCauseDisplayTime = 3.0f;
        public SegmentedBar StarsBar;
        public Transform StarsRoot;

        private DerbyGameMode gameMode;

        void Awake() {
            ButtonNext.OnClicked += sender => {
                Manager<MenuManager>.Instance.ActivateMenu<GeneralGameOverMenu>(true);
            };
        }

        /// <summary>
        /// The game mode is fetched on each stacking, so Show must not run before the first
        /// OnStacked.
        /// </summary>
        public override void OnStacked() {
            gameMode = Manager<GameModeManager>.Instance.GameMode as DerbyGameMode;
            Show();
        }

        public void Show() {
            int position = gameMode.FindPositionInRankings(gameMode.PlayerCar);
            // position is the 1-based place and spriteIndex is the sprite index. Places without a sprite
            // go straight to the general game over menu.
            int spriteIndex = position - 1;
            if (spriteIndex < 0 || spriteIndex > EndPositionSprites.Length - 1) {
                Manager<MenuManager>.Instance.ActivateMenu<GeneralGameOverMenu>(true);
                return;
            }

            // Places 1 to 3 count as medals and completions. A later place that still has a sprite
            // shows the disqualification sprite and logs a failure.
            bool isMedal = position <= 3;
            StarsRoot.gameObject.SetActive(isMedal);
            SpriteDisqualificationPosition.gameObject.SetActive(!isMedal);

            if (isMedal) {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("complete-" + MissionManager.Mission.ID);
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Career", "Map1", MissionManager.Mission.ID);
            } else {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("fail-" + MissionManager.Mission.ID);
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Career", "Map1", MissionManager.Mission.ID);
            }

            if (isMedal) {
                // Stars are 4 - position: place 1 gives 3, place 2 gives 2 and place 3 gives 1.
                // The clamp keeps the result between 0 and 3.
                StarsBar.Segments = Mathf.Clamp(4 - position, 0, 3);
            }

            SpriteEndPosition.sprite = EndPositionSprites[spriteIndex];
        }
    }
}
