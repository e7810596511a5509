// Stand-in for the Unity engine (UnityEngine): ParticleSystem, an effect that only knows whether it is playing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool _playing;

        public bool isPlaying => _playing;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            _playing = true;
            if (withChildren) ForChildren(p => p._playing = true);
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            _playing = false;
            if (withChildren) ForChildren(p => p._playing = false);
        }

        void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) action(p);
        }
    }
}
