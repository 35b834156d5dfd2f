// Stand-in for UnityEngine (engine not available here): AnimationCurve (cubic Hermite between keys, wrap
// modes) and the legacy Animation component. Clips carry no curves here: a state only keeps time, so a
// polled animation ends when its time passes the clip's length (a blank clip has length 0).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    /// <summary>
    /// This Keyframe has no in/out weights, so curves here are always plain cubic Hermite. Unity's
    /// Keyframe also carries weights and a weighted mode for weighted tangents.
    /// </summary>
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>Serializable so that a scene's curve field is never null (a blank curve evaluates to 0).</summary>
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> m_keys = new List<Keyframe>();

        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_keys.ToArray(); }
            set
            {
                m_keys.Clear();
                if (value != null)
                {
                    m_keys.AddRange(value);
                    m_keys.Sort((a, b) => a.time.CompareTo(b.time));
                }
            }
        }

        public int length { get { return m_keys.Count; } }
        public Keyframe this[int index] { get { return m_keys[index]; } }

        /// <summary>Inserts the key in time order; a key at an existing time is refused with -1.</summary>
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_keys.Count && m_keys[i].time < key.time)
            {
                i++;
            }
            if (i < m_keys.Count && m_keys[i].time == key.time)
            {
                return -1;
            }
            m_keys.Insert(i, key);
            return i;
        }

        /// <summary>Adds a key whose tangents follow the slopes to its neighbours (averaged between two).</summary>
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i >= 0 && m_keys.Count > 1)
            {
                float slope = 0f;
                int n = 0;
                if (i > 0)
                {
                    slope += (value - m_keys[i - 1].value) / (time - m_keys[i - 1].time);
                    n++;
                }
                if (i < m_keys.Count - 1)
                {
                    slope += (m_keys[i + 1].value - value) / (m_keys[i + 1].time - time);
                    n++;
                }
                m_keys[i] = new Keyframe(time, value, slope / n, slope / n);
            }
            return i;
        }

        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0)
            {
                return 0f;
            }
            if (n == 1)
            {
                return m_keys[0].value;
            }
            float start = m_keys[0].time, end = m_keys[n - 1].time, span = end - start;
            if (time < start || time > end)
            {
                WrapMode mode = time < start ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop && span > 0f)
                {
                    time = start + Mathf.Repeat(time - start, span);
                }
                else if (mode == WrapMode.PingPong && span > 0f)
                {
                    time = start + Mathf.PingPong(time - start, span);
                }
                else
                {
                    return time < start ? m_keys[0].value : m_keys[n - 1].value;
                }
            }
            int i = 0;
            while (i < n - 2 && time > m_keys[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = m_keys[i], k1 = m_keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }

        /// <summary>Seconds; a blank clip has none. Set by whoever builds a clip with a known length.</summary>
        public float length { get; internal set; }
    }

    public class AnimationState
    {
        private readonly Animation m_owner;
        private float m_time;
        private bool m_enabled;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            m_owner = owner;
            this.name = name;
            this.clip = clip;
            speed = 1f;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
        public float speed { get; set; }
        public WrapMode wrapMode { get; set; }
        public float time { get { return m_time; } set { m_time = value; } }

        public float normalizedTime
        {
            get { return length > 0f ? m_time / length : 0f; }
            set { m_time = value * length; }
        }

        /// <summary>An enabled state is playing: its time advances each frame.</summary>
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        internal WrapMode EffectiveWrapMode
        {
            get { return wrapMode != WrapMode.Default ? wrapMode : m_owner.wrapMode; }
        }

        /// <summary>Advances the time; a Once/Clamp/Default state that passes its end stops and rewinds.</summary>
        internal void Advance(float deltaTime)
        {
            m_time += deltaTime * speed;
            WrapMode mode = EffectiveWrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
            {
                return;
            }
            if ((speed > 0f && m_time >= length) || (speed < 0f && m_time < 0f))
            {
                m_enabled = false;
                m_time = 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_states = new List<AnimationState>();
        private Queue<string> m_queue = new Queue<string>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>The named state; one the clip list lacks is made on demand with a blank clip.</summary>
        public AnimationState this[string name]
        {
            // An unknown name makes and keeps a new state with a blank clip named after it, where
            // Unity's indexer gives null.
            get { return GetState(name, true); }
        }

        private AnimationState GetState(string name, bool create)
        {
            foreach (AnimationState state in m_states)
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            if (!create)
            {
                return null;
            }
            AnimationClip blank = new AnimationClip();
            blank.name = name;
            return AddState(blank, name);
        }

        private AnimationState AddState(AnimationClip clip, string name)
        {
            AnimationState state = new AnimationState(this, name, clip);
            m_states.Add(state);
            return state;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = GetState(newName, false);
            if (old != null)
            {
                m_states.Remove(old);
            }
            AddState(clip, newName);
            if (this.clip == null)
            {
                this.clip = clip;
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = GetState(name, false);
            return state != null ? state.clip : null;
        }

        public int GetClipCount() { return m_states.Count; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in m_states)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return m_queue.Count > 0;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = GetState(name, false);
            return state != null && state.enabled;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        /// <summary>Stops the other states and plays this one from its current time.</summary>
        public bool Play(string animation)
        {
            // Through the indexer, a name with no state gets a new state with a blank clip and the
            // call returns true. Unity's Play returns false when no state has that name.
            AnimationState target = this[animation];
            foreach (AnimationState state in m_states)
            {
                if (state != target && state.enabled)
                {
                    state.enabled = false;
                    state.time = 0f;
                }
            }
            m_queue.Clear();
            target.enabled = true;
            return true;
        }

        /// <summary>
        /// The switch happens at once, exactly as Play, where Unity blends the weights of the old
        /// and new states over a fade time.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }

        /// <summary>Plays at once when nothing plays, else after everything playing or queued before has ended.</summary>
        public AnimationState PlayQueued(string animation)
        {
            // Unity's PlayQueued returns a separate copy of the state to play later. This stub
            // returns the named state itself and queues only its name, so queueing a name that is
            // playing reuses that same state.
            AnimationState state = this[animation];
            if (!isPlaying)
            {
                Play(animation);
            }
            else
            {
                m_queue.Enqueue(animation);
            }
            return state;
        }

        public void Stop()
        {
            m_queue.Clear();
            foreach (AnimationState state in m_states)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = GetState(name, false);
            if (state != null)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        /// <summary>Would apply the enabled states' curves at their times; clips hold no curves here.</summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_states).GetEnumerator();
        }

        /// <summary>A clone gets fresh, stopped states of the same clips.</summary>
        internal override void EngineCloned(Component original)
        {
            m_states = new List<AnimationState>();
            m_queue = new Queue<string>();
            foreach (AnimationState state in ((Animation)original).m_states)
            {
                AddState(state.clip, state.name);
            }
        }

        internal override void EngineUpdate()
        {
            float deltaTime = Time.deltaTime;
            bool playing = false;
            foreach (AnimationState state in m_states.ToArray())
            {
                if (state.enabled)
                {
                    state.Advance(deltaTime);
                    playing |= state.enabled;
                }
            }
            if (!playing && m_queue.Count > 0)
            {
                string next = m_queue.Dequeue();
                this[next].enabled = true;
            }
        }
    }
}
