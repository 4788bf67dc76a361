/*
 * Tracks a vehicle's health from physics collisions and manages the breakable parts attached to
 * it. Each OnCollisionEnter first routes contacts to registered parts, then builds a
 * DamageInformation from contact speed plus, for vehicle-to-vehicle hits, a speed-and-angle term,
 * subtracts it from health and raises events. FixedUpdate keeps a two-sample velocity history that
 * the other vehicle reads through GetCollisionVelocity when scoring an impact. Parts are
 * registered through AddPart or AddTrailerPart and leave the parts map once they break.
 * OnVehicleSet must run before any collision is scored, because it resolves the layer indices,
 * builds the splitter map and fills health.
 */
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using ZalvaTor.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
    public abstract class VehicleDamage : VehicleComponent
    {
        public delegate void DamagedEventHandler(DamageInformation damageInformation);
        public event DamagedEventHandler OnVehicleContact;
        public event DamagedEventHandler OnDamaged;
        public event DamagedEventHandler OnDamagedByVehicle;
        public event DamagedEventHandler OnBroken;

        public delegate void PartBrokenEventhandler(VehiclePart part, Vehicle owner);
        public event PartBrokenEventhandler OnPartBroken;

        public delegate void HealthEventHandler(float health);
        public event HealthEventHandler OnHealthChanged;

        [SerializeField]
        float maxHealth = 100f;

        float health;
        /// <summary>
        /// Assigning MaxHealth also refills health to the new maximum through ResetHealth, so
        /// lowering it never leaves health above the cap.
        /// </summary>
        public float MaxHealth {
            get {
                return maxHealth;
            }
            set {
                maxHealth = value;
                ResetHealth();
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
        /// <summary>
        /// SetHealth clamps health to zero or more, so this is true only when health sits at
        /// exactly zero.
        /// </summary>
        public bool IsBroken => Health <= 0f;

        public BoxColliderSplitter[] Colliders;

        /// <summary>
        /// Keyed by each splitter's BoxCollider so that a contact's thisCollider can be mapped back
        /// to its splitter; rebuilt in OnVehicleSet.
        /// </summary>
        public Dictionary<Collider, BoxColliderSplitter> boxColliderSplitters;
        public float MaxDamagePerHit = 25f;
        public float AttackDamageMultiplier = 1f;
        public bool IsInvincible {
            get;
            set;
        }

        /// <summary>
        /// Maps a part's collider to the part so that contacts can be routed to it; entries are
        /// removed once a part breaks.
        /// </summary>
        protected Dictionary<Collider, VehiclePart> parts = new Dictionary<Collider, VehiclePart>();

        int propsLayer;
        int vehicleLayer;
        int ignoreDamageLayer;

        /// <summary>
        /// Index 0 holds the velocity sampled in the latest FixedUpdate and index 1 the one sampled
        /// a step earlier.
        /// </summary>
        Vector3[] velocityHistory = new Vector3[2];

        protected override void OnVehicleSet()
        {
            base.OnVehicleSet();

            propsLayer = LayerMask.NameToLayer("Props");
            vehicleLayer = LayerMask.NameToLayer("Vehicles");
            ignoreDamageLayer = LayerMask.NameToLayer("IgnoreDamage");

            // Colliders must be assigned; if two splitters share a BoxCollider, the later one
            // replaces the earlier in the map.
            boxColliderSplitters = new Dictionary<Collider, BoxColliderSplitter>();

            foreach (var cs in Colliders) {
                cs.Initialize();
                boxColliderSplitters[cs.BoxCollider] = cs;
            }

            // Starts at full health; if IsInvincible is already set, this write is ignored like
            // any other.
            Health = MaxHealth;
        }

        void FixedUpdate()
        {
            var currentVelocity = GetComponent<Rigidbody>().velocity;
            var previousVelocity = velocityHistory[0];

            // Shifting before overwriting keeps the previous sample: after steps with speeds 3
            // then 5 along x, index 0 is 5 and index 1 is 3.
            velocityHistory[1] = previousVelocity;
            velocityHistory[0] = currentVelocity;            
        }

        Vector3 lastVelocity = new Vector3();

        /// <summary>
        /// Parts are processed for every collision, but health damage is skipped when the relative
        /// velocity exactly equals the last one scored, so identical repeated reports are counted
        /// once.
        /// </summary>
        protected virtual void OnCollisionEnter(Collision collision)
        {
            ProcessPartCollisions(collision);

            if (lastVelocity != collision.relativeVelocity) {
                ProcessDamage(collision);

                lastVelocity = collision.relativeVelocity;
            }
        }

        protected virtual void ProcessDamage(Collision collision)
        {
            var damageInformation = GetDamageInformation(collision);

            if (damageInformation.Damage > 0f) {
                // Once broken, further hits no longer lower health and OnBroken is raised only on
                // the transition to zero, but OnDamaged still fires for each damaging hit.
                if (!IsBroken) {
                    Health = Mathf.Clamp(Health - damageInformation.Damage, 0, float.MaxValue);

                    if (IsBroken) {
                        OnBroken?.Invoke(damageInformation);
                    }
                }

                OnDamaged?.Invoke(damageInformation);

                if (damageInformation.Inflicter != null) {
                    OnDamagedByVehicle?.Invoke(damageInformation);
                }
            }

            // Vehicle contact is reported even when the computed damage is zero or negative.
            if (damageInformation.Inflicter != null) {
                OnVehicleContact?.Invoke(damageInformation);
            }
        }

        #region Base Damage Info

        public DamageInformation GetDamageInformation(Collision collision) {
            // Base damage is the squared length of a tenth of the relative velocity: a 20 m/s
            // impact gives contactForce length 2 and damage 4.
            var contactForce = collision.relativeVelocity * 0.1f;

            var damageInformation = new DamageInformation {
                Collision = collision,
                ContactForce = contactForce,
                Damage = 0,
                Receiver = Vehicle,
            };

            // Preset to the first contact so that a point exists even when every contact is
            // filtered out below.
            if (collision.contacts.Length > 0) {
                damageInformation.ContactPoint = collision.contacts[0];
                damageInformation.HasContactPoint = true;
            }

            for (var i = 0; i < collision.contacts.Length; i++) {
                var contact = collision.contacts[i];

                var layerIndex = contact.otherCollider.gameObject.layer;

                // Contacts on wheels, props or the ignore-damage layer add nothing.
                if (contact.thisCollider is WheelCollider || layerIndex == propsLayer ||
                    layerIndex == ignoreDamageLayer) {

                    continue;
                }

                // Every contact yields the same value, so Damage takes it from the first
                // qualifying contact and later equal values do not replace that ContactPoint.
                var contactDamage = contactForce.sqrMagnitude * 1f;

                if (contactDamage > damageInformation.Damage) {
                    damageInformation.ContactPoint = contact;
                    damageInformation.Damage = contactDamage;
                }
            }

            // With no contacts ContactPoint is a default struct whose thisCollider is null, hence
            // the null check before the lookup.
            var boxCollider = damageInformation.ContactPoint.thisCollider;

            BoxColliderSplitter colliderSpliter;
            if (boxCollider != null && boxColliderSplitters.TryGetValue(boxCollider, out colliderSpliter)) {

                BoxColliderSplitter.BoxColliderSection boxColliderSection;

                if (colliderSpliter.TryGetSection(damageInformation.ContactPoint.point, out boxColliderSection)) {
                    damageInformation.BoxColliderSection = boxColliderSection;
                }
            }

            Vehicle inflicter = null;

            var otherRigidbody = collision.rigidbody;

            // The vehicle term applies only when the other body sits on the Vehicles layer.
            if (otherRigidbody && otherRigidbody.gameObject.layer == vehicleLayer) {
                inflicter = otherRigidbody.GetComponent<Vehicle>();

                if (inflicter != null && inflicter.VehicleDamage != null) {
                    var thisVelocity = GetCollisionVelocity();

                    var thisSqrSpeed = thisVelocity.sqrMagnitude;

                    var attackervelocity = inflicter.VehicleDamage.GetCollisionVelocity();

                    float attackerSqrSpeed = attackervelocity.sqrMagnitude;

                    float angle = Vector3.Angle(thisVelocity, attackervelocity);

                    float angleMod = 1f - Mathf.Clamp(angle / 90f, 0, 1); // 1 at 0deg, 0 at 90deg or more

                    // The term is the attacker's squared speed minus this vehicle's squared speed
                    // scaled by heading alignment: this at 10 m/s and attacker at 20 m/s on the
                    // same heading give 400 − 100 = 300, times 0.03 is 9; at 90 degrees or more it
                    // is 400 × 0.03 = 12. If this vehicle is the faster one on a shared heading,
                    // the term is negative and lowers the base damage.
                    float sqrSpeedDifference = -1f * (angleMod * thisSqrSpeed - attackerSqrSpeed);

                    var multi = inflicter.VehicleDamage.AttackDamageMultiplier;

                    var damage = sqrSpeedDifference * 0.03f * multi;

                    damageInformation.Damage += damage;
                    damageInformation.Inflicter = inflicter;
                } else {
                    // A body on the Vehicles layer without a Vehicle or VehicleDamage causes no
                    // damage at all.
                    damageInformation.Damage = 0;
                }
            }

            return damageInformation;
        }

        public void ResetHealth()
        {
            Health = maxHealth;
        }

        /// <summary>
        /// While IsInvincible is set every write is ignored, heals and resets included; otherwise
        /// health is clamped to [0, maxHealth] and OnHealthChanged receives the clamped value.
        /// </summary>
        public virtual void SetHealth(float health)
        {
            if (IsInvincible) {
                return;
            }
            this.health = Mathf.Clamp(health, 0f, maxHealth);

            OnHealthChanged?.Invoke(this.health);
        }

        /// <summary>
        /// Returns the older of the two samples, one FixedUpdate behind the latest.
        /// </summary>
        public Vector3 GetCollisionVelocity()
        {
            return velocityHistory[1];
        }

        #endregion

        #region Parts

        public VehiclePart AddPart(Transform target, bool hasJoints,bool useMeshDeformation)
        {
            // A health of -1 means the part keeps the health its own Awake gave it.
            return AddPart(target, -1f, hasJoints, useMeshDeformation);
        }

        public VehiclePart AddPart(Transform target, float health, bool hasJoints, bool useMeshDeformation)
        {
            if (target == null) {
                Debug.LogWarning("Trying to add a null part. Ignoring.");

                return null;
            }
            if (target.GetComponent<Collider>() == null) {
                Debug.LogWarning("Trying to add part \"" + target.name + "\" without a collider. Ignoring.");

                return null;
            }

            // Non-jointed parts lose their joints and Rigidbody so that they ride on the vehicle's
            // body; joints are cleared of connectedBody before destruction, and Destroy is
            // deferred rather than immediate.
            if (!hasJoints) {
                var joints = target.GetComponents<Joint>();

                for (var i = joints.Length - 1; i >= 0; i--) {
                    var j = joints[i];

                    j.connectedBody = null;

                    Destroy(joints[i]);
                }

                if (target.GetComponent<Rigidbody>() != null) {
                    Destroy(target.GetComponent<Rigidbody>());
                }
            }

            var gameObject = target.gameObject;

            VehiclePart carPart;

            // JointVehiclePart requires a Rigidbody, so AddComponent adds one if the object has
            // none.
            if (hasJoints) {
                carPart = gameObject.AddComponent<JointVehiclePart>();
            } else {
                carPart = gameObject.AddComponent<StaticVehiclePart>();
            }

            var visuals = Vehicle.VehicleVisuals;

            // The deformer copies its settings from VehicleVisuals, which must be present on the
            // vehicle.
            if (useMeshDeformation && visuals.DeformMeshes) {
                var deformer = carPart.gameObject.AddComponent<MeshDeformer>();
                deformer.DeformNoise = visuals.DeformNoise;
                deformer.DeformRadius = visuals.DeformRadius;
                deformer.MaxDeform = visuals.MaxDeform;
            }

            // Values above the part's MaxHealth are clamped, and zero breaks the part at once.
            if (health != -1f) {
                carPart.Health = health;
            }

            carPart.SetOwner(Vehicle);

            // Keyed by the collider on the part's own object, whose existence the check above
            // ensures.
            parts[carPart.GetComponent<Collider>()] = carPart;

            carPart.OnPartBroke += OnPartBroke;

            return carPart;
        }

        /// <summary>
        /// Unlike AddPart, the collider and mesh may sit on other objects: the collider is stored
        /// in the part's Collider field for keying and removal, the deformer goes onto the mesh's
        /// object, so mesh must be set when deformation is on, and existing joints are left
        /// untouched.
        /// </summary>
        public VehiclePart AddTrailerPart(Transform target, Collider collider, MeshFilter mesh, float health,bool useMeshDeformation)
        {
            if (target == null) {
                Debug.LogWarning("Trying to add a null part. Ignoring.");

                return null;
            }
            if (collider == null) {
                Debug.LogWarning("Trying to add part without a collider. Ignoring.");

                return null;
            }

            var gameObject = target.gameObject;

            var carPart = gameObject.AddComponent<JointVehiclePart>();

            var visuals = Vehicle.VehicleVisuals;

            if (useMeshDeformation && visuals.DeformMeshes) {
                var deformer = mesh.gameObject.AddComponent<MeshDeformer>();
                deformer.DeformNoise = visuals.DeformNoise;
                deformer.DeformRadius = visuals.DeformRadius;
                deformer.MaxDeform = visuals.MaxDeform;
            }

            if (health != -1f) {
                carPart.Health = health;
            }

            carPart.SetOwner(Vehicle);
            carPart.Collider = collider;

            parts[carPart.Collider] = carPart;

            carPart.OnPartBroke += OnPartBroke;

            return carPart;
        }

        [ContextMenu("Break all parts")]
        public void BreakAllParts()
        {
            // Breaking a part raises OnPartBroke, which removes it from parts, so the values are
            // copied first to avoid changing the dictionary while enumerating it.
            var partsList = new List<VehiclePart>(parts.Values);

            foreach (var carPart in partsList) {
                carPart.Health = 0;
            }
        }

        // this is what identifies parts collided with
        void ProcessPartCollisions(Collision collision)
        {
            if (parts.Count == 0) {
                return;
            }

            // Each contact whose own collider is a registered part is handed to that part's OnHit.
            for (var i = 0; i < collision.contacts.Length; i++) {

                var contact = collision.contacts[i];

                if (!parts.ContainsKey(contact.thisCollider)) {
                    continue;
                }

                var carPart = parts[contact.thisCollider];

                carPart.OnHit(collision,contact);

                // Falls back to the Collider field for parts whose collider lives on another
                // object; removing a key that OnPartBroke already removed does nothing.
                if (carPart.IsBroken) {
                    var partCollider = carPart.GetComponent<Collider>();
                    if (partCollider) {
                        parts.Remove(partCollider);
                    } else {
                        parts.Remove(carPart.Collider);
                    }
                }
            }
        }

        /// <summary>
        /// Jointed parts report their own collisions here, which feeds them into the vehicle's
        /// collision events without scoring health damage.
        /// </summary>
        public virtual void OnPartCollision(VehiclePart part, Collision collision)
        {
            Vehicle.ProcessCollision(collision);
        }


        public virtual void OnPartBroke(VehiclePart part)
        {
            // Breaking through the part's event schedules its object for destruction.
            OnPartBroke(part, true);
        }

        public virtual void OnPartBroke(VehiclePart part, bool autoDestroy)
        {
            var partCollider = part.GetComponent<Collider>();
            if (partCollider) {
                parts.Remove(partCollider);
            } else {
                parts.Remove(part.Collider);
            }

            if (autoDestroy) {
                // The broken part stays in the scene for five seconds before it is destroyed.
                Destroy(part.gameObject, 5f);
            }

            OnPartBroken?.Invoke(part, this.Vehicle);
        }

        #endregion

        #region Editor Tests + Other

        [ContextMenu("Test inflict damage")]
        public void TestInflictDamage()
        {
            // Removes a quarter of MaxHealth: with a maximum of 100, health goes 100 to 75 to 50.
            Health -= MaxHealth * 0.25f;
        }

        [ContextMenu("Restore health")]
        public void TestRestoreHealth()
        {
            Health = MaxHealth;
        }

        [ContextMenu("Break")]
        public void Break()
        {
            // OnBroken fires here even if the vehicle was already broken or is invincible, with
            // only Receiver filled in.
            Health = 0f;

            if (OnBroken != null) {
                OnBroken.Invoke(new DamageInformation() {
                    Receiver = Vehicle,
                });
            }
        }

        #endregion
    }
}
