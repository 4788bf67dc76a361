using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.Management.CarManagement;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// Shows a car slot's car on the stage, turning slowly, with the slot's saved skins.
	/// </summary>
	public class CarDisplay : MonoBehaviour
	{
		public Transform SpawnPoint;
		/// <summary>
		/// Degrees per second around the y axis.
		/// </summary>
		public float CarRotationSpeed = -15f;

		/// <summary>
		/// Kept apart from the transform so a newly spawned car starts at the angle the previous
		/// one had reached.
		/// </summary>
		private Vector3 carRotEuler;

		public AdvancedCar SpawnedCar { get; private set; }

		private void FixedUpdate()
		{
			if( !SpawnedCar )
				return;

			carRotEuler.y += Time.deltaTime * CarRotationSpeed;
			SpawnedCar.GetComponent<Rigidbody>().rotation = Quaternion.Euler( carRotEuler );
		}

		public AdvancedCar SpawnCar( CarSlot carSlot )
		{
			if( SpawnedCar != null )
				Destroy( SpawnedCar.gameObject );

			// Kinematic and without gravity, so only the rotation moves it.
			SpawnedCar = Instantiate( carSlot.Car, SpawnPoint.position, Quaternion.Euler( carRotEuler ) ) as AdvancedCar;
			SpawnedCar.transform.parent = SpawnPoint;
			SpawnedCar.GetComponent<Rigidbody>().useGravity = false;
			SpawnedCar.GetComponent<Rigidbody>().isKinematic = true;
			SpawnedCar.name = carSlot.Car.name;

			ApplySkins( carSlot );

			return SpawnedCar;
		}

		/// <summary>
		/// Puts the slot's selected body and wheel skins on the shown car.
		/// </summary>
		protected void ApplySkins( CarSlot carSlot )
		{
			var visuals = SpawnedCar.VehicleVisuals;
			if( carSlot.SelectedBodySkin != null )
				visuals.SetBodySkin( visuals.Skins[ carSlot.SelectedBodySkin.SkinNumber - 1 ] );
			if( carSlot.SelectedWheelsSkin != null )
				visuals.SetWheelSkin( carSlot.SelectedWheelsSkin.Skin );
		}
	}
}
