using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components
{
    /// <summary>
    /// Skins for the body and the wheels, the driver model, and dents in the body meshes where the
    /// car is hit.
    /// </summary>
    public class AdvancedCarVisuals : VehicleVisuals
    {
        /// <summary>
        /// Body materials in the order of the skin upgrades' 1-based SkinNumber.
        /// </summary>
        public Material[] Skins;

        public GameObject Driver;

        protected override void OnVehicleSet()
        {
            base.OnVehicleSet();

            ConfigureDefaultSkin();

            if (meshDeformers != null) {
                Vehicle.VehicleDamage.OnDamaged += Dent;
            }
        }

        protected virtual void ConfigureDefaultSkin()
        {
        }

        /// <summary>
        /// Puts the material on every body mesh; null keeps the current one.
        /// </summary>
        public void SetBodySkin(Material skin)
        {
            if (skin == null) {
                return;
            }

            foreach (var meshFilter in BodyMeshes) {
                meshFilter.GetComponent<MeshRenderer>().material = skin;
            }
        }

        /// <summary>
        /// Puts the material on every renderer of the wheel models, hidden ones too; null keeps the
        /// current one.
        /// </summary>
        public void SetWheelSkin(Material skin)
        {
            if (skin == null) {
                return;
            }

            foreach (var wheelData in ((AdvancedCar)Vehicle).WheelData) {
                foreach (var renderer in wheelData.ModelAnchor.GetComponentsInChildren<Renderer>(true)) {
                    renderer.material = skin;
                }
            }
        }

        public void SetDriverEnabled(bool enabled)
        {
            if (Driver != null) {
                Driver.SetActive(enabled);
            }
        }

        void Dent(DamageInformation damageInformation)
        {
            if (!damageInformation.HasContactPoint) {
                return;
            }

            foreach (var deformer in meshDeformers) {
                if (deformer != null) {
                    deformer.Deform(damageInformation.ContactPoint.point, damageInformation.ContactForce);
                }
            }
        }
    }
}
