/*
 * Particle beam that stretches from one point to another and is handed back to its cache when
 * stopped.
 */
namespace Match3
{
    using UnityEngine;

    public class FxPointToPointBeam : MonoBehaviour
    {
        public ParticleSystem ParticleBeam;

        public void Play(Vector3 start, Vector3 end)
        {
            transform.position = start;
            var diff = end - start;
            transform.forward = diff.normalized;
            // The length scale equals the distance, e.g. 5 for a start at (0,0,0) and an end at
            // (3,4,0).
            ParticleBeam.GetComponent<ParticleSystemRenderer>().lengthScale = diff.magnitude;
            ParticleBeam.Play();
        }

        public void Stop()
        {
            gameObject.GetComponent<ReusableObject>().ReturnToCache();
        }
    }
}
