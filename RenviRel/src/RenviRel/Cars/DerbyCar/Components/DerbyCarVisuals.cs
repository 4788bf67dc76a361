/*
 * Drives the derby car's visuals beyond the base car visuals. It creates one nitro particle effect
 * per intact and per broken exhaust root, and it toggles them, picking the broken variant for each
 * exhaust that the damage component no longer holds. It also applies default body and wheel skins
 * from upgrades, and it hides the roof number plate or sets its text.
 */
using ZalvaTor.Core.Managers;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using RenviRel.Management.CarManagement.Upgrading;

namespace RenviRel.Cars.DerbyCar.Components
{
	public class DerbyCarVisuals : AdvancedCarVisuals
	{
		#region Fields
		public CarUpgrade DefaultBodyUpgrade;
		public CarUpgrade DefaultWheelsUpgrade;

		public Transform[] ExhaustEmissionRoots;
		public Transform[] ExhaustEmissionRootsBroken;
		public ParticleSystem NitroExhaustEffect;
		/// <summary>
		/// One entry per non-null root. SetNitroEffectsEnabled indexes this list, the broken list
		/// and the damage component's Exhausts by the same i, so their order and counts must line
		/// up.
		/// </summary>
		protected List<ParticleSystem> nitroExhaustEffects;
		protected List<ParticleSystem> nitroExhaustEffectsBroken;

		private bool isShowingNitroEffects;
		#endregion

		#region Roof number plate
		public Transform RoofNumberPlateRoot;

		private TextMesh[] roofNumberPlateTextMeshes;
		#endregion

		#region Properties
		public bool IsShowingNitroEffects
		{
			get { return isShowingNitroEffects; }
		}
		#endregion

		#region Setup
		protected override void OnVehicleSet()
		{
			base.OnVehicleSet();

			nitroExhaustEffects = new List<ParticleSystem>();
			nitroExhaustEffectsBroken = new List<ParticleSystem>();

			for (int i = 0; i < ExhaustEmissionRoots.Length; i++)
			{
				Transform exhaustEmissionRoot = ExhaustEmissionRoots[i];

				if (exhaustEmissionRoot == null)
				{
					continue;
				}

				nitroExhaustEffects.Add(CreateNitroEffect(exhaustEmissionRoot));
			}

			for (int i = 0; i < ExhaustEmissionRootsBroken.Length; i++)
			{
				Transform exhaustEmissionRoot = ExhaustEmissionRootsBroken[i];

				if (exhaustEmissionRoot == null)
				{
					continue;
				}

				nitroExhaustEffectsBroken.Add(CreateNitroEffect(exhaustEmissionRoot));
			}

			if (RoofNumberPlateRoot != null)
			{
				// Cached once; SetRoofNumberPlateText does nothing when no plate root was set.
				roofNumberPlateTextMeshes = RoofNumberPlateRoot.GetComponentsInChildren<TextMesh>();
			}

			// The plate starts hidden.
			SetRoofNumberPlateEnabled(false);
		}

		private ParticleSystem CreateNitroEffect(Transform parent)
		{
			ParticleSystem effect = GameObject.Instantiate(NitroExhaustEffect);
			effect.transform.parent = parent;
			effect.transform.localPosition = Vector3.zero;
			// Each effect sits at its root's origin and follows it as a child.
			effect.transform.localRotation = Quaternion.identity;

			return effect;
		}

		protected override void ConfigureDefaultSkin()
		{
			base.ConfigureDefaultSkin();
			// Applied after the base so these skins win.
			SetBodySkin(DefaultBodyUpgrade.Skin);
			SetWheelSkin(DefaultWheelsUpgrade.Skin);
		}
		#endregion

		#region Misc
		public void SetNitroEffectsEnabled(bool enabled)
		{
			for (int i = 0; i < nitroExhaustEffects.Count; i++)
			{
				DerbyCar car = (DerbyCar)Vehicle;
				ParticleSystem effect = null;

				// When the exhaust entry at i compares equal to null, the effect on the broken
				// root is used instead.
				if (car.VehicleDamage.Exhausts[i] != null)
				{
					effect = nitroExhaustEffects[i];
				}
				else
				{
					effect = nitroExhaustEffectsBroken[i];
				}

				// Play and Stop are called only on a state change, so running effects are not
				// restarted.
				if (enabled && !effect.isPlaying)
				{
					effect.Play();
				}
				else if (!enabled && effect.isPlaying)
				{
					effect.Stop();
				}
			}

			// Set even when there are no effects.
			isShowingNitroEffects = enabled;
		}

		public void SetRoofNumberPlateEnabled(bool enabled)
		{
			if (RoofNumberPlateRoot == null)
			{
				return;
			}

			RoofNumberPlateRoot.gameObject.SetActive(enabled);
		}

		public void SetRoofNumberPlateText(string text)
		{
			if (RoofNumberPlateRoot == null || roofNumberPlateTextMeshes == null)
			{
				return;
			}

			for (int i = 0; i < roofNumberPlateTextMeshes.Length; i++)
			{
				// Every TextMesh under the plate root gets the same text.
				roofNumberPlateTextMeshes[i].text = text;
			}
		}
		#endregion
	}
}
