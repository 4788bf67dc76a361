using System;
using UnityEngine;
using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
    /// <summary>
    /// Base of what the message box shows: a text, a close button and an optional yes button.
    /// </summary>
    public abstract class MessageBoxContent : MonoBehaviour
    {
        public TextMesh TextMessage;
        public Button ButtonClose;
        public Button ButtonYes;

        public event Action OnClosed;
        public event Action OnYesClicked;

        protected virtual void Awake()
        {
            ButtonClose.OnClicked += sender => Close();
            if (ButtonYes != null)
                ButtonYes.OnClicked += sender => CloseAndRaise(OnYesClicked);
        }

        /// <summary>
        /// Closes the message box.
        /// </summary>
        public void Close()
        {
            global::RenviRel.Gui.MessageBox.MessageBox.Instance.Close();
        }

        /// <summary>
        /// Closes first, so that the handler may show another box.
        /// </summary>
        protected void CloseAndRaise(Action handler)
        {
            Close();
            if (handler != null)
                handler();
        }

        internal void RaiseClosed()
        {
            if (OnClosed != null)
                OnClosed();
        }
    }
}
