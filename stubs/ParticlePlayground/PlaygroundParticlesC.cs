// Stand-in for Particle Playground's PlaygroundParticlesC (the asset-store package can't be had here):
// a placeholder particle system that keeps its settings and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace ParticlePlayground
{
    public class PlaygroundParticlesC : MonoBehaviour
    {
        public bool emit = true;
        public bool loop = true;
        public float emissionRate = 1f;
        public int particleMask;
        public Vector3 sourceScatterMax;
        public List<ManipulatorObjectC> manipulators = new List<ManipulatorObjectC>();
        public Renderer particleSystemRenderer;

        /// <summary>
        /// Re-spreads the source positions within the scatter range; there are none to spread here.
        /// </summary>
        public void RefreshScatter()
        {
        }

        private void Awake()
        {
            if (particleSystemRenderer == null)
            {
                particleSystemRenderer = GetComponent<Renderer>();
                if (particleSystemRenderer == null) particleSystemRenderer = gameObject.AddComponent<Renderer>();
            }
        }
    }
}
