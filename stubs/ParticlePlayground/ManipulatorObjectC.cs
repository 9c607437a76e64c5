// Stand-in for Particle Playground's ManipulatorObjectC (the asset-store package can't be had here).
using System;

namespace ParticlePlayground
{
    [Serializable]
    public class ManipulatorObjectC
    {
        public bool enabled = true;
    }
}
