// Engine stand-in: legacy Animation (clips played for their length on game time), Animator
// (parameters kept and read back), their states and clips. Moves no bones; keeps the record.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal float clipLength;
        internal bool loop;

        public float length { get { return clipLength; } }
    }

    /// <summary>One clip of an Animation: its clock and speed.</summary>
    [Serializable]
    public class AnimationState
    {
        internal AnimationClip clip;
        internal bool playing;
        float stateSpeed = 1f;
        float stateTime;

        public string name { get { return clip.name; } }
        public float speed { get { return stateSpeed; } set { stateSpeed = value; } }
        public float time { get { return stateTime; } set { stateTime = value; } }
        public float length { get { return clip.length; } }

        internal void Advance(float dt)
        {
            stateTime += dt * stateSpeed;
            if (clip.loop) return;
            if ((stateSpeed >= 0f && stateTime >= clip.length) || (stateSpeed < 0f && stateTime <= 0f))
            {
                playing = false;
                stateTime = 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        // Not readonly: Instantiate copies the states into the clone.
        List<AnimationState> states = new List<AnimationState>();
        internal AnimationClip defaultClip;

        internal AnimationClip AddClip(string clipName, float length, bool loop)
        {
            AnimationClip c = new AnimationClip { name = clipName, clipLength = length, loop = loop };
            states.RemoveAll(s => s.clip.name == clipName);
            states.Add(new AnimationState { clip = c });
            if (defaultClip == null) defaultClip = c;
            return c;
        }

        public AnimationState this[string clipName]
        {
            get { return states.Find(s => s.clip.name == clipName); }
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

        public bool isPlaying { get { return states.Exists(s => s.playing); } }

        public bool IsPlaying(string clipName)
        {
            AnimationState s = this[clipName];
            return s != null && s.playing;
        }

        public bool Play() { return defaultClip != null && Play(defaultClip.name); }

        /// <summary>Plays the clip (stopping the others); a clip already playing goes on from where it is.</summary>
        public bool Play(string clipName)
        {
            AnimationState s = this[clipName];
            if (s == null)
            {
                Debug.Log("The animation state " + clipName + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState o in states)
                if (o != s && o.playing) { o.playing = false; o.time = 0f; }
            if (!s.playing) s.time = s.speed < 0f ? s.length : 0f;
            s.playing = true;
            return true;
        }

        /// <summary>No blending is kept: the clip takes over at once.</summary>
        public void CrossFade(string clipName) { Play(clipName); }

        public void CrossFade(string clipName, float fadeLength) { Play(clipName); }

        public void Stop()
        {
            foreach (AnimationState s in states) { s.playing = false; s.time = 0f; }
        }

        internal void Advance(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in states)
                if (s.playing) s.Advance(dt);
        }
    }


    /// <summary>Parameters as the scripts set them; no state machine runs, so triggers stay set.</summary>
    public class Animator : Behaviour
    {
        [Serializable]
        class Parameter
        {
            public string name;
            public object value;
        }

        // Not readonly: Instantiate copies the parameters into the clone.
        List<Parameter> parameters = new List<Parameter>();
        float animatorSpeed = 1f;

        public float speed { get { return animatorSpeed; } set { animatorSpeed = value; } }

        void Set(string name, object value)
        {
            Parameter p = parameters.Find(x => x.name == name);
            if (p == null) parameters.Add(p = new Parameter { name = name });
            p.value = value;
        }

        object Get(string name)
        {
            Parameter p = parameters.Find(x => x.name == name);
            return p == null ? null : p.value;
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, true); }

        /// <summary>Also reads a trigger: true once set.</summary>
        public int GetInteger(string name) { object v = Get(name); return v is int ? (int)v : 0; }
    }
}
