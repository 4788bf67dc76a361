using ZalvaTor.Gui.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// One bar per stat (armor, brakes, engine, wheels) with the car slot's upgrade levels, and
	/// behind each a preview bar with the levels one more upgrade would give.
	/// </summary>
	public class CarStatsDisplay : MonoBehaviour
	{
		/// <summary>
		/// Armor, brakes, engine and wheels, in that order; PreviewBars likewise.
		/// </summary>
		public SegmentedBar[] Bars;
		public SegmentedBar[] PreviewBars;

		private CarSlot carSlot;

		public void SetCarSlot( CarSlot carSlot )
		{
			this.carSlot = carSlot;
			Reset();
		}

		public void ShowUpgradeEffects( CarUpgrade upgrade )
		{
			Draw( upgrade.Levels );
		}

		/// <summary>
		/// Redraws the slot's levels without a preview.
		/// </summary>
		public void Reset()
		{
			Draw( new UpgradeLevels() );
		}

		private void Draw( UpgradeLevels preview )
		{
			UpgradeLevels levels = carSlot.CalculateCombinedUpgradeLevels();
			UpgradeLevels previewed = levels + preview;
			SetBars( Bars, levels );
			SetBars( PreviewBars, previewed );
		}

		private void SetBars( SegmentedBar[] bars, UpgradeLevels levels )
		{
			bars[ 0 ].Segments = levels.Armor;
			bars[ 1 ].Segments = levels.Brakes;
			bars[ 2 ].Segments = levels.Engine;
			bars[ 3 ].Segments = levels.Wheels;
		}
	}
}
