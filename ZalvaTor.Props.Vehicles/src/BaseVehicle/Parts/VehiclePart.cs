/*
 * Holds a part's health and breaks it at zero: every Health write is clamped to [0, MaxHealth],
 * and reaching zero calls Break, which can detach the part and raises OnPartBroke for its owner.
 * Subclasses decide how hits or joint breaks lower health.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Parts
{
    public abstract class VehiclePart : MonoBehaviour
    {
        public delegate void PartEventHandler(VehiclePart carPart);
        public event PartEventHandler OnPartBroke;

        public bool IsInvulnerable;

        public Collider Collider;

        float health;

        float maxHealth = 100f;

        public bool AutoDetach = true;

        public float MaxHealth {
            get {
                return maxHealth;
            }
            set {
                SetMaxHealth(value);
            }
        }

        public float Health {
            get {
                return health;
            }
            set {
                SetHealth(value);
            }
        }

        public bool IsBroken {
            get {
                return health == 0;
            }
        }

        public Vehicle Owner { get; protected set; }

        protected virtual void Awake()
        {
            Health = MaxHealth;
        }

        public virtual void SetOwner(Vehicle owner)
        {
            Owner = owner;
        }

        void SetHealth(float health)
        {
            // Invulnerability blocks only decreases; raising health still works.
            if (health < this.health && IsInvulnerable) {
                return;
            }

            this.health = Mathf.Clamp(health, 0, MaxHealth);

            // Break runs on every write that lands on zero, not only the first, so callers that
            // may repeat it check IsBroken first.
            if (this.health == 0) {
                Break();
            }
        }

        void SetMaxHealth(float maxHealth)
        {
            this.maxHealth = maxHealth;

            // Changing the maximum also refills health to it.
            SetHealth(maxHealth);
        }

        public virtual void OnHit(Collision collision, ContactPoint contact)
        {
        }

        [ContextMenu("Break")]
        public virtual void Break()
        {
            if (AutoDetach) {
                // Unparenting lets the piece leave the vehicle's hierarchy once broken.
                transform.parent = null;
            }

            if (OnPartBroke != null) {
                OnPartBroke(this);
            }
        }
    }
}
