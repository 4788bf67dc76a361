using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using RenviRel.Management.CarManagement;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// The car shown in the upgrade screen, on which skin upgrades are previewed.
	/// </summary>
	public class CarSelector : CarDisplay
	{
		private CarSlot carSlot;

		public void SetCarSlot( CarSlot carSlot )
		{
			this.carSlot = carSlot;
			SpawnCar( carSlot );
		}

		/// <summary>
		/// Drops a previewed skin: the slot's saved skins go back on.
		/// </summary>
		public void ResetBodySkin()
		{
			ApplySkins( carSlot );
		}

		/// <summary>
		/// Null while no car is shown.
		/// </summary>
		public AdvancedCarVisuals GetCarVisuals()
		{
			return SpawnedCar != null ? SpawnedCar.VehicleVisuals : null;
		}
	}
}
