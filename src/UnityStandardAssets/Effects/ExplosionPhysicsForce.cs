/*
 * After one frame, pushes every rigidbody within 10 × the particle multiplier away from this
 * object with an impulse scaled by the same multiplier.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour 
    {
        public float explosionForce = 4f;

	
        private System.Collections.IEnumerator Start()
        {
            // wait one frame because some explosions instantiate debris which should then
            // be pushed by physics force
            yield return null;


            float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            float r = 10 * multiplier;
            var cols = Physics.OverlapSphere(transform.position, r);
            var rigidbodies = new List<Rigidbody>();
            foreach (var col in cols)
            {
                // Several colliders can share one rigidbody; the list ensures each body receives
                // the force only once.
                if (col.attachedRigidbody != null && !rigidbodies.Contains(col.attachedRigidbody))
                {
                    rigidbodies.Add(col.attachedRigidbody);
                }
            }
            foreach (var rb in rigidbodies)
            {
                // The multiplier also sets the upward modifier, so larger explosions lift bodies
                // more.
                rb.AddExplosionForce(explosionForce * multiplier, transform.position, r, 1 * multiplier, ForceMode.Impulse);
            }
        }
    }
}
