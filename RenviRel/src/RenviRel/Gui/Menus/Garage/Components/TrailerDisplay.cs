/*
 * Shows one trailer on a stage, drawn by a second camera whose viewport is fitted to a rectangle
 * in GUI space. SpawnTrailer replaces any current trailer with a kinematic, gravity-free copy
 * parented to SpawnPoint, with its driver hidden and trailer wheel colliders disabled. FixedUpdate
 * then turns the copy about the Y axis, and the camera is fitted on enable or from the context
 * menu.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Management.CarManagement;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	public class TrailerDisplay : MonoBehaviour
	{
		public Rect Rectangle;
		public Camera GuiCamera;
		public Camera Camera;
		public Transform Stage;
		public Transform SpawnPoint;
		public Light Light;
		/// <summary>
		/// Degrees per second added to the yaw: at -15 the angle falls by 15 degrees each second, a
		/// full turn every 24 seconds.
		/// </summary>
		public float TrailerRotationSpeed = -15f;
		public float FieldOfView = 50f;

		private Vector3 trailerRotEuler;

		public AdvancedCar SpawnedTrailer { get; private set; }

		private void OnEnable()
		{
			ConfigureCamera();
		}

		private void FixedUpdate()
		{
			UpdateTrailerRotation();
		}

		public AdvancedCar SpawnTrailer( TrailerSlot trailerSlot )
		{
			return SpawnTrailer( trailerSlot.Trailer );
		}

		public AdvancedCar SpawnTrailer( AdvancedCar trailerPrefab )
		{
			if( SpawnedTrailer != null )
				DestroyTrailer();

			// Uses the stored angle, so a new trailer starts where the previous one had turned to,
			// unless ResetRotation zeroed it.
			Quaternion rotation = Quaternion.Euler( trailerRotEuler );

			SpawnedTrailer = Instantiate( trailerPrefab, SpawnPoint.position, rotation ) as AdvancedCar;
			SpawnedTrailer.transform.parent = SpawnPoint;
			SpawnedTrailer.GetComponent<Rigidbody>().useGravity = false;
			SpawnedTrailer.GetComponent<Rigidbody>().isKinematic = true;
			SpawnedTrailer.name = trailerPrefab.name;

			SpawnedTrailer.VehicleVisuals.SetDriverEnabled( false );

			var wheelColliders = SpawnedTrailer.GetComponent<DerbyCarDamage>().trailerWheelColliders;
			for( int i = 0; i < wheelColliders.Count; ++i )
			{
				wheelColliders[ i ].attachedRigidbody.isKinematic = true;
				wheelColliders[ i ].enabled = false;
			}

			return SpawnedTrailer;
		}

		public void DestroyTrailer()
		{
			if( SpawnedTrailer == null )
				return;

			Destroy( SpawnedTrailer.gameObject );
			SpawnedTrailer = null;
		}

		public void ResetRotation()
		{
			trailerRotEuler = Vector3.zero;
			if( SpawnedTrailer != null )
				SpawnedTrailer.transform.rotation = Quaternion.Euler( trailerRotEuler );
		}

		private void UpdateTrailerRotation()
		{
			if( !SpawnedTrailer )
				return;

			trailerRotEuler.y += Time.deltaTime * TrailerRotationSpeed;

			// The yaw is written to the kinematic Rigidbody rather than to the transform.
			SpawnedTrailer.GetComponent<Rigidbody>().rotation = Quaternion.Euler( trailerRotEuler );
		}

		[ContextMenu( "Configure camera" )]
		public void ConfigureCamera()
		{
			if( Application.isPlaying )
				GuiCamera = Manager<GuiManager>.Instance.GuiCamera;

			Bounds bounds = GetBounds();
			Rect camRect = Camera.rect;

			Vector3 min = bounds.min;
			Vector3 minViewport = GuiCamera.WorldToViewportPoint( min );
			camRect.x = minViewport.x;
			camRect.y = minViewport.y;

			Vector3 max = bounds.max;
			Vector3 maxViewport = GuiCamera.WorldToViewportPoint( max );
			Vector3 res = maxViewport - minViewport;
			camRect.width = res.x;
			camRect.height = res.y;

			Camera.rect = camRect;
			Camera.fieldOfView = FieldOfView;
		}

		public Bounds GetBounds()
		{
			return new Bounds( GetCenter(), GetSize() );
		}

		public Vector3 GetCenter()
		{
			return transform.position;
		}

		public Vector3 GetSize()
		{
			// Rectangle.size becomes a Vector3 with z 0 and is scaled by the world scale. The
			// bounds are therefore flat in z and centred on this transform, ignoring the rect's
			// position.
			return Vector3.Scale( Rectangle.size, transform.lossyScale );
		}
	}
}
