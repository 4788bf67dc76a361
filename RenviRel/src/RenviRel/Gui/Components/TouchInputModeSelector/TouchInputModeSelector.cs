using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Gui.Components.TouchInputModeSelector
{
	/// <summary>
	/// Settings panel for the touch-steering mode: one button per mode, the chosen one highlighted.
	/// The choice is kept in PlayerPrefs.
	/// </summary>
	public class TouchInputModeSelector : MonoBehaviour
	{
		private const string ppKeyTouchInputMode = "SETTINGS_TOUCHINPUTMODE";

		/// <summary>
		/// Button i picks mode i.
		/// </summary>
		public Button[] ModeButtons;
		public Color ColorSelected = Color.white;
		public Color ColorUnselected = Color.gray;

		private void Awake()
		{
			for (int i = 0; i < ModeButtons.Length; i++)
			{
				int mode = i;
				ModeButtons[i].OnClicked += sender => { SetMode(mode); };
			}
		}

		private void OnEnable()
		{
			RefreshButtons();
		}

		/// <summary>
		/// Shows the panel, or hides it when shown.
		/// </summary>
		public void Toggle()
		{
			gameObject.SetActive(!gameObject.activeSelf);
		}

		private void SetMode(int mode)
		{
			PlayerPrefs.SetInt(ppKeyTouchInputMode, mode);
			PlayerPrefs.Save();
			RefreshButtons();
		}

		private void RefreshButtons()
		{
			int mode = PlayerPrefs.GetInt(ppKeyTouchInputMode);
			for (int i = 0; i < ModeButtons.Length; i++)
				ModeButtons[i].GetComponent<SpriteRenderer>().color = i == mode ? ColorSelected : ColorUnselected;
		}
	}
}
