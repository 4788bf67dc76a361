/*
 * Tests dialogs against a fake native alert. QuickShowDialogYesNo raises an alert, and a button
 * click or a dismissal is answered through the confirm or cancel callback half a second later; the
 * temporary dialog object is then destroyed. A kept AppResume dialog answers again on each resume.
 * A live SfDialog holds Time.timeScale at zero and restores the earlier value when destroyed, and
 * its triggers broadcast to scene objects before ending. Time moves only through Host.RunFrame and
 * RunSeconds, so delays are checked by stepping time in pieces.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace RenviRel.Tests.SparrowSdk
{
    public class SparrowDialogTests : SparrowScene
    {
        /// <summary>A scene object that hears the dialogs' broadcasts.</summary>
        class Listener : MonoBehaviour
        {
            public readonly List<string> Heard = new List<string>();
            /// <summary>
            /// These methods are private and are reached by message name, so their names must match
            /// the broadcast names exactly.
            /// </summary>
            void OnSfDialogConfirm() => Heard.Add("confirm");
            void OnSfDialogCancel() => Heard.Add("cancel");
        }

        /// <summary>
        /// Callbacks are recorded in order, so a test can check both which answer came and that
        /// only one did.
        /// </summary>
        readonly List<string> answers = new List<string>();

        void ShowQuitDialog()
        {
            SfStandardDialog.QuickShowDialogYesNo("Quit", "Quit the game?", "Yes", "No", () => answers.Add("confirm"), () => answers.Add("cancel"));
        }

        [Fact]
        public void YesOnTheAlertConfirmsHalfASecondLaterAndEndsTheDialog()
        {
            ShowQuitDialog();
            // The fake keeps the last alert as a tuple of title, message and the two button
            // labels, showing the arguments reach it unchanged.
            Assert.Equal(("Quit", "Quit the game?", "Yes", "No"), EtceteraAndroid.LastAlert);

            EtceteraAndroidManager.ClickAlertButton("Yes");
            // Stepping 0.4 s and then 0.2 s brackets the half-second delay: nothing has happened
            // at 0.4 s, and the answer is in by 0.6 s.
            Host.RunSeconds(0.4f);
            Assert.Empty(answers);
            Host.RunSeconds(0.2f);

            Assert.Equal(new[] { "confirm" }, answers);
            // "sf.temp.dialog" is the object the quick-show helper creates; finding nothing shows
            // it was destroyed after answering.
            Assert.Null(GameObject.Find("sf.temp.dialog"));
        }

        [Theory]
        [InlineData("No")]
        [InlineData(null)]
        public void NoOrDismissingTheAlertCancels(string button)
        {
            ShowQuitDialog();

            // null stands for dismissing the alert without pressing a button, which must cancel
            // just like "No".
            if (button != null)
                EtceteraAndroidManager.ClickAlertButton(button);
            else
                EtceteraAndroidManager.CancelAlert();
            Host.RunSeconds(0.6f);

            Assert.Equal(new[] { "cancel" }, answers);
            Assert.Null(GameObject.Find("sf.temp.dialog"));
        }

        [Fact]
        public void AKeptAppResumeDialogAnswersEachResume()
        {
            SfStandardDialog dialog = new GameObject("dialog").AddComponent<SfStandardDialog>();
            dialog.dialogShowMode = SfStandardDialog.DialogShowMode.AppResume;
            // With destroyWhenDone off, the component outlives its first answer so it can answer
            // the second resume; the final assert checks that it survived.
            dialog.destroyWhenDone = false;
            dialog.OnConfirm += () => answers.Add("confirm");
            dialog.OnCancel += () => answers.Add("cancel");
            // One frame lets the new dialog start before the resume events arrive.
            Host.RunFrame();

            // As the engine does when the app comes back to the foreground.
            foreach (string button in new[] { "Yes", "No" })
            {
                dialog.OnApplicationPause(false);
                EtceteraAndroidManager.ClickAlertButton(button);
                // Each 0.6 s wait lets the half-second answer delay pass before the next resume.
                Host.RunSeconds(0.6f);
            }

            Assert.Equal(new[] { "confirm", "cancel" }, answers);
            Assert.True(dialog != null);
        }

        [Fact]
        public void ADialogHoldsTimeStillWhileItLives()
        {
            // Starting from 0.5 shows the dialog restores the previous scale rather than a fixed
            // value.
            Time.timeScale = 0.5f;
            SfDialog dialog = new GameObject("dialog").AddComponent<SfDialog>();

            Host.RunFrame();
            Assert.Equal(0f, Time.timeScale);
            Object.Destroy(dialog.gameObject);
            Host.RunFrame();

            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void ADialogsTriggersTellEveryObjectAndEndIt()
        {
            Listener listener = new GameObject("listener").AddComponent<Listener>();
            SfDialog confirm = new GameObject("confirm").AddComponent<SfDialog>(), cancel = new GameObject("cancel").AddComponent<SfDialog>();

            // Both triggers fire before the same frame; the listener hears them in call order, and
            // both dialogs are destroyed once the frame runs.
            confirm.triggerOnSfDialogConfirm();
            cancel.triggerOnSfDialogCancel();
            Host.RunFrame();

            Assert.Equal(new[] { "confirm", "cancel" }, listener.Heard);
            // == null is used because a destroyed Unity object compares equal to null while the C#
            // reference remains.
            Assert.True(confirm == null && cancel == null);
        }
    }
}
