using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Props.Vehicles.Cars.BaseCar.Components;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components
{
    public class AdvancedCarDamage : CarDamage
    {
        public delegate void WheelBrokenHandler(WheelPart wheel, AdvancedCar owner);

        /// <summary>
        ///     Called when a single wheel breaks
        /// </summary>
        public event WheelBrokenHandler OnWheelBroken;

        #region Private fields

        protected AdvancedCar car;

        public float WheelHealth = 10;

        #endregion

        #region Setters and Getters

        public bool AreWheelsInvulnerable { get; set; }

        #endregion

        protected override void OnVehicleSet()
        {
            base.OnVehicleSet();

            // Requires the owning vehicle to be an AdvancedCar and its wheel colliders to be
            // assigned before wheel parts are configured.
            car = (AdvancedCar) Vehicle;
            ConfigureParts();
        }

        #region Parts setup

        /// <summary>
        ///     Configures the health values and managements of vehicle parts
        /// </summary>
        [ContextMenu("Configure parts")]
        public virtual void ConfigureParts()
        {
            ConfigureWheels();
        }

        private void ConfigureWheels()
        {
            foreach (WheelData wheelData in car.WheelData)
            {
                AddWheelPart(wheelData);
            }
        }

        /// <summary>
        ///     Creates and adds wheel part component to the given wheel anchor object and initializes its
        ///     managment-related values
        /// </summary>
        /// <param name="wd">Anchor object of the wheel</param>
        /// <returns>Added wheel part component</returns>
        protected WheelPart AddWheelPart(WheelData wd)
        {
            WheelCollider wheelCollider = wd.Collider;

            // Running Configure parts again reuses the collider's WheelPart and subscribes it once.
            var wheelPart = wheelCollider.gameObject.GetComponent<WheelPart>();
            if (wheelPart == null)
                wheelPart = wheelCollider.gameObject.AddComponent<WheelPart>();
            {
                wheelPart.Health = WheelHealth;
                wheelPart.WheelData = wd;

                wheelPart.OnWheelBroke -= OnWheelBroke;
                wheelPart.OnWheelBroke += OnWheelBroke;
                wheelPart.SetOwner(Vehicle);
            }


            parts[wheelCollider] = wheelPart;

            return wheelPart;
        }

        #endregion

        #region Wheel breaking and repairing

        protected virtual void OnWheelBroke(WheelData wd)
        {
            WheelCollider wheelCollider = wd.Collider;

            // Make wheel really small
            wheelCollider.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

            // Model-related things..

            Transform modelAnchor = wd.ModelAnchor;

            // A copy of the visible model becomes the loose debris while the original is hidden,
            // so a repair only has to show it again.
            GameObject brokenWheelModel = (GameObject) Instantiate(modelAnchor.gameObject,
                modelAnchor.transform.position, modelAnchor.transform.rotation);

            modelAnchor.gameObject.SetActive(false);

            brokenWheelModel.AddComponent<Rigidbody>();

            // The debris inherits the car's velocity so it does not stop dead in place.
            brokenWheelModel.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;

            // Rigidbody does care about scale
            brokenWheelModel.transform.localScale = modelAnchor.lossyScale;

            brokenWheelModel.AddComponent<SphereCollider>();

            // Clear the parent
            brokenWheelModel.transform.parent = null;

            VehiclePart wheelPart = parts[wheelCollider];

            OnPartBroke(wheelPart, false);

            // Debris is removed after five seconds.
            Destroy(brokenWheelModel.gameObject, 5f);

            // Moved to the "VehicleIgnore" layer, which must exist in the project's layer
            // settings.
            SetLayerRecursively(brokenWheelModel, LayerMask.NameToLayer("VehicleIgnore"));

            if (OnWheelBroken != null)
            {
                OnWheelBroken(wheelPart as WheelPart, car);
            }
        }

        /// <summary>
        ///     Repairs the wheel at the given index
        /// </summary>
        public void RepairWheel(int index)
        {
            RepairWheel(car.WheelData[index]);
        }

        /// <summary>
        ///     Repairs the wheel
        /// </summary>
        /// <param name="wheelData">Wheel anchor to repair</param>
        public void RepairWheel(WheelData wheelData)
        {
            wheelData.ModelAnchor.gameObject.SetActive(true);

            wheelData.Collider.transform.localScale = wheelData.ColliderStartingScale;

            wheelData.IsBroken = false;

            // Relies on the part added in AddWheelPart being on the collider.
            VehiclePart vehiclePart = wheelData.Collider.GetComponent<VehiclePart>();

            vehiclePart.Health = WheelHealth;

            parts[wheelData.Collider] = vehiclePart;
        }

        /// <summary>
        ///     Repairs the all of the wheels
        /// </summary>
        [ContextMenu("Repair wheels")]
        public void RepairWheels()
        {
            for (int i = 0; i < car.WheelData.Count; i++)
            {
                RepairWheel(i);
            }
        }

        #endregion

        #region Util

        /// <summary>
        ///     Sets the layer of the object and all of its children to the specified layer
        /// </summary>
        /// <param name="obj">Object to set the layer recursively</param>
        /// <param name="layer">Target layer</param>
        public static void SetLayerRecursively(GameObject obj, int layer)
        {
            obj.layer = layer;

            // If objects has children, recursively set the layer of the children
            foreach (Transform child in obj.transform)
                SetLayerRecursively(child.gameObject, layer);
        }

        #endregion
    }
}
