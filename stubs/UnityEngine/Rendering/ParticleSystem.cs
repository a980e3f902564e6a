// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.

namespace UnityEngine
{
    /// <summary>
    /// A particle emitter's settings, read and set through its modules, which act on the system
    /// they came from. No particles are simulated or drawn.
    /// </summary>
    public class ParticleSystem : Component
    {
        private MinMaxCurve lifetime = 5f;
        private MinMaxCurve rate = 10f;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A setting's value; only a constant one here.</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>The system's main settings.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>Seconds each particle lives (5 unless set).</summary>
            public MinMaxCurve startLifetime { get { return system.lifetime; } set { system.lifetime = value; } }
        }

        /// <summary>The system's emission settings.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>Particles emitted per second (10 unless set).</summary>
            public MinMaxCurve rateOverTime { get { return system.rate; } set { system.rate = value; } }
        }
    }
}
