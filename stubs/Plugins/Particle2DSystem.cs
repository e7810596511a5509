// Stand-in for the 2D particle effect plug-in: a component that only remembers whether it plays.
// An effect set to play on awake (as a one-shot effect prefab is) starts when it is created.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public bool playOnAwake;

    public bool isPlaying { get; private set; }

    void Awake()
    {
        if (playOnAwake)
            Play();
    }

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop(bool clear)
    {
        isPlaying = false;
    }
}
