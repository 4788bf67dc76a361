using UnityEngine;

namespace RenviRel.Util
{
    /// <summary>
    /// On a log fallen off a truck: its first hit moves it to the "VehicleIgnore" layer, so it stops
    /// getting in the cars' way, and removes it after Lifetime seconds, as broken parts are.
    /// </summary>
    public class LogCollision : MonoBehaviour
    {
        public float Lifetime = 5f;

        private bool hasHit;

        private void OnCollisionEnter(Collision collision)
        {
            if (hasHit)
            {
                return;
            }

            hasHit = true;
            gameObject.layer = LayerMask.NameToLayer("VehicleIgnore");
            Destroy(gameObject, Lifetime);
        }
    }
}
