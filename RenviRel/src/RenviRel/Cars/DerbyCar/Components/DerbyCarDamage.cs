/*
 * Extends car damage for a derby car. It registers breakable parts: doors and a hood held by hinge
 * and fixed joints, plus bumpers, exhausts and fenders with their own health. It can attach a
 * trailer whose health loss is passed on to the car, and it lets Armor absorb damage before
 * Health. When named metal parts break, it drops logs, and it shrinks wheel colliders when both
 * wheels of a pair are broken. Detached or auto-destroyed parts move to the "VehicleIgnore" layer.
 */
using System.Collections.Generic;
using ZalvaTor.Props.Vehicles.Cars;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using RenviRel.Util;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;

namespace RenviRel.Cars.DerbyCar.Components
{
	using UnityEngine;

	public class DerbyCarDamage : AdvancedCarDamage
	{
		#region Fields
		/// <summary>
		/// Each door needs a HingePlaceholder component, and the car needs a Rigidbody for the
		/// joints.
		/// </summary>
		public List<Transform> Doors;
		public List<Transform> Exhausts;
		public List<Transform> Fenders;
		/// <summary>
		/// Log transforms that fall off when front metal parts break; the list is cleared
		/// afterwards, so this happens once.
		/// </summary>
		public List<Transform> LogsFront;
		public List<Transform> LogsRear;
		public List<Collider> trailerWheelColliders;
		public Transform BumperFront;
		public Transform BumperRear;
		public Transform Hood;
		public Transform TrailerHolder;

		public float DoorHingeBreakForce = 800f;
		/// <summary>
		/// Only the lock joint uses this force, and its torque limit is infinite, so a small push
		/// breaks the lock and lets the door swing on its hinge.
		/// </summary>
		public float DoorLockBreakForce = 10f;
		public float HoodHingeBreakForce = 20f;
		public float HoodLockBreakForce = 20f;
		public float BumperHealth = 10f;
		public float FenderHealth = 20f;
		public float ExhaustHealth = 5f;
		public float RoofNumberPlateHealth = 20f;
		#endregion

		#region Private
		private int vehicleIgnoreLayer;
		private DerbyCar derbyCar;
		private DerbyCarDamage trailerDamage;
		/// <summary>
		/// Health before the most recent SetHealth; the car's trailer handler reads the trailer's
		/// value.
		/// </summary>
		private float previousHealth;
		#endregion

		#region Properties
		public float MaxArmor { get; set; }
		/// <summary>
		/// Absorbs damage before Health in SetHealth; it never grows there.
		/// </summary>
		public float Armor { get; set; }
		#endregion

		#region Setup
		protected override void OnVehicleSet()
		{
			derbyCar = Vehicle as DerbyCar;

			base.OnVehicleSet();

			// Breaking the whole car breaks every part as well.
			OnBroken += damageInformation => BreakAllParts();

			// Cached for OnPartBroke.
			vehicleIgnoreLayer = LayerMask.NameToLayer("VehicleIgnore");
		}

		[ContextMenu("Configure parts")]
		public override void ConfigureParts()
		{
			base.ConfigureParts();

			ConfigureDoors();
			ConfigureExhausts();

			ConfigureBumper(BumperFront);
			ConfigureBumper(BumperRear);

			ConfigureHood();
			ConfigureFenders();

			Vehicle.ResetCenterOfMass();
		}

		public void ConfigureTrailer(bool enableTrailer, GameObject trailerPrefab)
		{
			if (TrailerHolder == null)
			{
				Debug.Log("Trailer not set for car " + name + ".");
				return;
			}

			if (enableTrailer)
			{
				// Created at the holder, then reset to the holder's local origin at half scale.
				GameObject instTrailer = (GameObject)GameObject.Instantiate(trailerPrefab, TrailerHolder.transform.position, Quaternion.identity);
				instTrailer.transform.parent = TrailerHolder;
				instTrailer.transform.localPosition = Vector3.zero;
				instTrailer.transform.localRotation = Quaternion.Euler(Vector3.zero);
				instTrailer.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

				// Trick to trigger OnEnable (so the vehicle core awakens)
				instTrailer.SetActive(false);
				instTrailer.SetActive(true);

				// Ties the trailer to the car body; the trailer prefab must carry a
				// ConfigurableJoint and a DerbyCarDamage.
				instTrailer.GetComponent<ConfigurableJoint>().connectedBody = this.gameObject.GetComponent<Rigidbody>();


				trailerDamage = instTrailer.GetComponent<DerbyCarDamage>();
				// The trailer gets 40% of the car's maximum, so a 100-health car gives a 40-health
				// trailer.
				trailerDamage.MaxHealth = MaxHealth * 0.4f;
				trailerDamage.OnHealthChanged += (health) =>
				{
					// Changes after the trailer's previous health reached zero are ignored.
					if (trailerDamage.previousHealth <= 0.0f)
					{
						return;
					}

					// The trailer's loss is applied to the car through SetHealth, so Armor absorbs
					// it first; trailer 30 to 22 costs the car 8.
					SetHealth(Health - (trailerDamage.previousHealth - health));

					if (health <= 0.0f || Health <= 0.0f)
					{
						// The joint is destroyed below, so this check makes the detachment happen
						// only once.
						if (trailerDamage.GetComponent<ConfigurableJoint>() == null)
						{
							return;
						}

						trailerDamage.GetComponent<ConfigurableJoint>().connectedBody = null;
						Destroy(trailerDamage.GetComponent<ConfigurableJoint>());
						trailerDamage.transform.parent = null;
						trailerDamage.BreakAllParts();

						// Set its layer to not interact with the current car anymore
						SetLayerRecursively(trailerDamage.gameObject, LayerMask.NameToLayer("Default"));
					}

					// Break fires OnBroken, which breaks all of the car's parts.
					if (Health <= 0.0f)
					{
						Break();
					}
				};
			}
		}

		private void ConfigureBumper(Transform bumper)
		{
			if (bumper == null)
			{
				Debug.Log("Bumper not set for car " + name + ".");
				return;
			}

			AddPart(bumper, BumperHealth, false, true);
		}

		private void ConfigureExhausts()
		{
			for (int i = 0; i < Exhausts.Count; i++)
			{
				Transform exhaust = Exhausts[i];
				AddPart(exhaust, ExhaustHealth, false, true);
			}
		}

		private void ConfigureDoors()
		{
			for (int i = 0; i < Doors.Count; i++)
			{
				Transform door = Doors[i];
				// The fixed joint holds the door closed until its low break force is exceeded; the
				// hinge then keeps it attached until the hinge breaks.
				HingeJoint hinge = door.gameObject.AddComponent<HingeJoint>();
				FixedJoint lock_joint = door.gameObject.AddComponent<FixedJoint>();
				HingePlaceholder placeholder = door.GetComponent<HingePlaceholder>();

				hinge.connectedBody = GetComponent<Rigidbody>();
				lock_joint.connectedBody = GetComponent<Rigidbody>();
				hinge.breakForce = DoorHingeBreakForce;
				hinge.breakTorque = DoorHingeBreakForce;
				hinge.anchor = placeholder.Anchor;
				hinge.axis = placeholder.Axis;
				lock_joint.breakForce = DoorLockBreakForce;
				lock_joint.breakTorque = Mathf.Infinity;
				hinge.limits = placeholder.Limits.ToJointLimits();
				hinge.useLimits = placeholder.UseLimits;

				AddPart(door, true, true);
			}
		}

		private void ConfigureFenders()
		{
			for (int i = 0; i < Fenders.Count; i++)
			{
				Transform fender = Fenders[i];
				AddPart(fender, FenderHealth, false, true);
			}
		}

		private void ConfigureRoofNumberPlates()
		{
			DerbyCarVisuals visuals = derbyCar.VehicleVisuals;
			if (visuals == null || visuals.RoofNumberPlateRoot == null)
			{
				return;
			}

			AddPart(visuals.RoofNumberPlateRoot, RoofNumberPlateHealth, false, false);
		}

		public override void SetHealth(float health)
		{
			// Recorded before any change, so a handler watching this component can compute the
			// loss.
			previousHealth = Health;

			float damage = Health - health;
			// Trace: Health 100, Armor 20, new 70 gives damage 30 and armorLeft -10, so Armor
			// becomes 0 and Health 90. With damage 15, Armor drops to 5 and Health is unchanged.
			// Healing passes straight through.
			if (damage > 0)
			{
				float armorLeft = Armor - damage;
				Armor = Mathf.Clamp(Armor - damage, 0, Armor);
				if (armorLeft < 0)
				{
					base.SetHealth(Health - Mathf.Abs(armorLeft));
				}
			}
			else
			{
				base.SetHealth(health);
			}
		}

		private void ConfigureHood()
		{
			if (Hood == null)
			{
				Debug.LogWarning("Hood not set for car " + name + ".");
				return;
			}

			HingeJoint hinge = Hood.gameObject.AddComponent<HingeJoint>();
			FixedJoint lock_joint = Hood.gameObject.AddComponent<FixedJoint>();
			HingePlaceholder placeholder = Hood.GetComponent<HingePlaceholder>();

			hinge.connectedBody = GetComponent<Rigidbody>();
			lock_joint.connectedBody = GetComponent<Rigidbody>();
			hinge.breakForce = HoodHingeBreakForce;
			hinge.breakTorque = HoodHingeBreakForce;
			hinge.anchor = placeholder.Anchor;
			hinge.axis = placeholder.Axis;
			lock_joint.breakForce = HoodLockBreakForce;
			lock_joint.breakTorque = Mathf.Infinity;
			hinge.limits = placeholder.Limits.ToJointLimits();
			hinge.useLimits = placeholder.UseLimits;

			AddPart(Hood, true, true);
		}
		#endregion

		#region Event implementations
		public override void OnPartBroke(VehiclePart part, bool autoDestroy)
		{
			base.OnPartBroke(part, autoDestroy);

			ProcessLogDestrution(part);

			// Detached or auto-destroyed parts stop colliding via the cached ignore layer.
			if (part.transform.parent == null || autoDestroy)
			{
				SetLayerRecursively(part.gameObject, vehicleIgnoreLayer);
			}
		}

		private void ProcessLogDestrution(VehiclePart part)
		{
			if (LogsRear.Count > 0 || LogsFront.Count > 0)
			{
				// "_a" or "_b" releases the front logs and "_c" or "_d" the rear ones; a name
				// containing both "_a" and "_c" counts as front.
				if (part.name.Contains("metal_part"))
				{
					if (part.name.Contains("_a") || part.name.Contains("_b"))
					{
						for (int i = 0; i < LogsFront.Count; i++)
						{
							// Each log gets a 100-mass Rigidbody, a convex MeshCollider and a
							// LogCollision, then is unparented to fall freely.
							Rigidbody rigidbody = LogsFront[i].gameObject.AddComponent<Rigidbody>();
							MeshCollider meshCol = LogsFront[i].gameObject.AddComponent<MeshCollider>();
							LogsFront[i].gameObject.AddComponent<LogCollision>();
							meshCol.convex = true;
							rigidbody.useGravity = true;
							rigidbody.mass = 100;
							rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
							LogsFront[i].parent = null;
						}
						LogsFront.Clear();
					}
					else if (part.name.Contains("_c") || part.name.Contains("_d"))
					{
						for (int i = 0; i < LogsRear.Count; i++)
						{
							Rigidbody rigidbody = LogsRear[i].gameObject.AddComponent<Rigidbody>();
							MeshCollider meshCol = LogsRear[i].gameObject.AddComponent<MeshCollider>();
							LogsRear[i].gameObject.AddComponent<LogCollision>();
							meshCol.convex = true;
							rigidbody.useGravity = true;
							rigidbody.mass = 100;
							rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
							LogsRear[i].parent = null;
						}
						LogsRear.Clear();
					}
				}
			}
		}

		protected override void OnWheelBroke(WheelData wd)
		{
			base.OnWheelBroke(wd);
			Vector3 newScale = new Vector3(0.01f, 0.01f, 0.01f);


			// Wheels pair as 0–1, 2–3 and 4–5. Both colliders shrink to 0.01 only when the partner
			// is already broken, for example wheel 1 breaking after wheel 0. Indices above 5
			// change nothing.
			if (wd.Index == 0 || wd.Index == 1)
			{
				WheelData other_wd = car.WheelData[wd.Index == 0 ? 1 : 0];

				if (other_wd.IsBroken)
				{
					wd.Collider.transform.localScale = newScale;
					other_wd.Collider.transform.localScale = newScale;
				}
			}
			else if (wd.Index == 2 || wd.Index == 3)
			{
				WheelData other_wd = car.WheelData[wd.Index == 2 ? 3 : 2];

				if (other_wd.IsBroken)
				{
					wd.Collider.transform.localScale = newScale;
					other_wd.Collider.transform.localScale = newScale;
				}
			}
			else if (wd.Index == 4 || wd.Index == 5)
			{
				WheelData other_wd = car.WheelData[wd.Index == 4 ? 5 : 4];

				if (other_wd.IsBroken)
				{
					wd.Collider.transform.localScale = newScale;
					other_wd.Collider.transform.localScale = newScale;
				}
			}
		}
		#endregion
	}
}
