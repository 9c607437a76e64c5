/*
 * Bundles one follower's transform, object, trail renderer, lifetime and particle id, with enabled
 * starting true.
 */
using UnityEngine;

namespace ParticlePlayground {
	public class PlaygroundFollower {
		// Set transforms
		public float lifetime;
		public Transform  transform;
		public GameObject gameObject;
		public TrailRenderer trailRenderer;

		// Set particle id
		public int particleId;

		// Enabled?
		public bool enabled = true;

		// Constructor
		public PlaygroundFollower(Transform setTransform, GameObject setGameObject, TrailRenderer setTrailRenderer, float setLifetime, int setParticleId) {
			transform 			= setTransform;
			gameObject 			= setGameObject;
			trailRenderer 		= setTrailRenderer;
			lifetime			= setLifetime;
			particleId 			= setParticleId;
		}
		
		// Clone
		public PlaygroundFollower Clone () {
			// The copy is shallow: both followers point at the same Transform, GameObject and
			// TrailRenderer, and the copy's enabled resets to true.
			return new PlaygroundFollower(transform, gameObject, trailRenderer, lifetime, particleId);
		}
	}
}
