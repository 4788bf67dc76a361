using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menu;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Management.CarManagement;

namespace RenviRel.Gui.Menus.Garage
{
	/// <summary>
	/// Upgrade screen for one car slot: the upgrade slots with their buy box, the car's stats and
	/// the car itself.
	/// </summary>
	public class CarUpgradeMenu : ZalvaTor.Gui.Menu.Menu
	{
		public Button ButtonBack;
		public CarUpgradeSelector CarUpgradeSelector;

		private void Awake()
		{
			ButtonBack.OnClicked += OnButtonBackClicked;
		}

		/// <summary>
		/// The stats and the car come first, because the selector's first selection previews on
		/// them.
		/// </summary>
		public void SetCarSlot(CarSlot carSlot)
		{
			CarUpgradeSelector.CarStatsDisplay.SetCarSlot(carSlot);
			CarUpgradeSelector.CarSelector.SetCarSlot(carSlot);
			CarUpgradeSelector.SetCarSlot(carSlot);
		}

		private void OnButtonBackClicked(GuiComponent sender)
		{
			Manager<MenuManager>.Instance.DeactivateMenu();
		}
	}
}
