// Stand-in for Unity's animation module (Animator, AnimatorStateInfo, RuntimeAnimatorController; the
// Unity engine is not here): the animator keeps its parameters and the state it was told to play,
// advancing the state's normalized time with the frames, times the controller's speed parameter where it
// names one; there are no clips, so a state lasts one second.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;
        public float normalizedTime { get { return time; } }
        public int shortNameHash { get { return hash; } }
        public float length { get { return 1f; } }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The float parameter that its states' speed is multiplied by, where the controller asset sets one (null: none).</summary>
        public string speedParameter;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int state;
        float stateTime;
        int lastFrame = -1;
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        void Advance()
        {
            if (lastFrame == Time.frameCount) return;
            if (lastFrame >= 0 && isActiveAndEnabled)
                stateTime += (Time.frameCount - lastFrame) * (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed * (runtimeAnimatorController?.speedParameter != null ? GetFloat(runtimeAnimatorController.speedParameter) : 1f);
            lastFrame = Time.frameCount;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Advance(); return new AnimatorStateInfo { hash = state, time = stateTime }; }
        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Advance();
            state = stateNameHash;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Advance(); parameters[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f; }
        public float GetFloat(int id) { return parameters.TryGetValue(id, out var v) && v is float f ? f : 0f; }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get { return false; } }
        public bool Play() { return false; }
        public bool Play(string animation) { return false; }
        public void Stop() { }
    }
}
