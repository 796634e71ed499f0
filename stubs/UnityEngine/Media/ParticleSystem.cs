// Stand-in for UnityEngine.ParticleSystem: no particles; it is playing from Play (or from activation, as
// with play-on-awake) until Stop or until its object is deactivated.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        private bool m_Playing;

        public bool isPlaying => m_Playing && gameObject.activeInHierarchy;

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
                if (ps.gameObject.activeInHierarchy) ps.m_Playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) ps.m_Playing = false;
        }

        private ParticleSystem[] Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        internal override void OnOwnerActivated()
        {
            base.OnOwnerActivated();
            m_Playing = true;
        }

        internal override void OnOwnerDeactivated()
        {
            base.OnOwnerDeactivated();
            m_Playing = false;
        }
    }
}
