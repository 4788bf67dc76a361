using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.Cars.DerbyCar.Components;

namespace RenviRel.Cars.DerbyCar
{
	/// <summary>
	/// The game's truck: an AdvancedCar whose damage and visuals are the derby components.
	/// </summary>
	public class DerbyCar : AdvancedCar
	{
		public new DerbyCarDamage VehicleDamage
		{
			get { return base.VehicleDamage as DerbyCarDamage; }
		}

		public new DerbyCarVisuals VehicleVisuals
		{
			get { return base.VehicleVisuals as DerbyCarVisuals; }
		}
	}
}
