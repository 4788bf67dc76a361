/*
 * Shows a message with either the close button alone or Yes and No, and raises OnNoClicked when No
 * closes the box.
 */
using System;
using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
    /// <summary>
    /// A text with OK (the close button) or Yes/No.
    /// </summary>
    public class DefaultMessageBoxContent : MessageBoxContent
    {
        public enum MessageBoxOptions
        {
            OK,
            YesNo
        }

        public Button ButtonNo;

        public event Action OnNoClicked;

        protected override void Awake()
        {
            base.Awake();
            ButtonNo.OnClicked += sender => CloseAndRaise(OnNoClicked);
        }

        public void SetText(string text, MessageBoxOptions options)
        {
            TextMessage.text = text;
            // Just one set of buttons is visible: the close button for OK, Yes and No for YesNo.
            ButtonClose.gameObject.SetActive(options == MessageBoxOptions.OK);
            ButtonYes.gameObject.SetActive(options == MessageBoxOptions.YesNo);
            ButtonNo.gameObject.SetActive(options == MessageBoxOptions.YesNo);
        }
    }
}
