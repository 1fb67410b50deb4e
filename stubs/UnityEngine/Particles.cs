// Engine stand-in: particle systems. Emits nothing; keeps whether each system is playing, as the
// engine's default looping system does (from Play until Stop).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

        public void Play(bool withChildren = true)
        {
            if (gameObject.activeInHierarchy) playing = true;
            if (withChildren) ForDescendants(transform, p => { if (p.gameObject.activeInHierarchy) p.playing = true; });
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            playing = false;
            if (withChildren) ForDescendants(transform, p => p.playing = false);
        }

        static void ForDescendants(Transform t, Action<ParticleSystem> action)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                ParticleSystem p = child.GetComponent<ParticleSystem>();
                if (p != null) action(p);
                ForDescendants(child, action);
            }
        }
    }
}
