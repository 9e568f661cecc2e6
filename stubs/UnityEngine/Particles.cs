// Stand-in for the Unity engine: ParticleSystem (no particles are simulated; it holds its playing state).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;

        // As Unity's, Play and Stop reach the particle systems below this one too.
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = false;
            }
        }
    }
}
