using ZalvaTor.Gui.Components;
using RenviRel.Gameplay.Missions;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// Details of the selected derby event, with the button that starts it.
	/// </summary>
	public class MissionDetailsPopupBox : MonoBehaviour
	{
		public Button ButtonStart;
		public TextMesh TextTitle;
		public TextMesh TextOpponents;

		public void Show(DerbyMission mission)
		{
			TextTitle.text = mission.Title;
			TextOpponents.text = mission.Opponents + " opponents";
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
