using System.Collections.Generic;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gui.Menus.Garage;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// Lists the derby events. Pressing a slot selects it and shows its details; their start button
	/// opens the garage for that event.
	/// </summary>
	public class MissionSelectMenu : ZalvaTor.Gui.Menu.Menu
	{
		public Button ButtonBack;
		public List<MissionSlot> MissionSlots;
		public MissionDetailsPopupBox MissionDetailsPopupBox;

		/// <summary>
		/// Selects the first slot when the menu is stacked with nothing selected.
		/// </summary>
		public bool AutoSelectFirstSlot = true;
		/// <summary>
		/// Whether pressing the selected slot again deselects it.
		/// </summary>
		public bool AllowDeselecting = true;

		private MissionSlot selectedMissionSlot;

		private void Awake()
		{
			ButtonBack.OnClicked += OnButtonBackClicked;
			MissionDetailsPopupBox.ButtonStart.OnClicked += OnButtonStartClicked;

			foreach (MissionSlot missionSlot in MissionSlots)
				missionSlot.OnClicked += OnMissionSlotClicked;

			UnsetSelectedMissionSlot();
		}

		public override void OnStacked()
		{
			if (AutoSelectFirstSlot && selectedMissionSlot == null)
				SetSelectedMissionSlot(MissionSlots[0]);
		}

		public void UnsetSelectedMissionSlot()
		{
			if (selectedMissionSlot != null)
				selectedMissionSlot.SetSelected(false);

			selectedMissionSlot = null;
			MissionDetailsPopupBox.Hide();
		}

		private void SetSelectedMissionSlot(MissionSlot missionSlot)
		{
			UnsetSelectedMissionSlot();

			selectedMissionSlot = missionSlot;
			missionSlot.SetSelected(true);
			MissionDetailsPopupBox.Show(missionSlot.Mission);
		}

		private void OnMissionSlotClicked(GuiComponent sender)
		{
			var missionSlot = (MissionSlot)sender;
			if (missionSlot != selectedMissionSlot)
				SetSelectedMissionSlot(missionSlot);
			else if (AllowDeselecting)
				UnsetSelectedMissionSlot();
		}

		private void OnButtonStartClicked(GuiComponent sender)
		{
			MissionManager.Mission = selectedMissionSlot.Mission;

			var carSelectionMenu = Manager<MenuManager>.Instance.ActivateMenu<CarSelectionMenu>();
			carSelectionMenu.SetNextButtonVisible(true);
			carSelectionMenu.SetHeaderType(CarSelectionMenu.HeaderType.Career);
		}

		private void OnButtonBackClicked(GuiComponent sender)
		{
			Manager<MenuManager>.Instance.DeactivateMenu();
		}
	}
}
