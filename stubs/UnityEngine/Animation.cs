// Stand-in for Unity's animation module (Animator, AnimatorStateInfo, RuntimeAnimatorController; the
// Unity engine is not here): the animator keeps its parameters and the state it was told to play,
// advancing the state's normalized time with the frames; there are no clips, so a state lasts one second.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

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
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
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
                stateTime += (Time.frameCount - lastFrame) * (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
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
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateHash, float normalizedTransitionDuration, int layer, float normalizedTime) { Play(stateHash, layer, normalizedTime); }
        public void Update(float deltaTime) { Advance(); stateTime += deltaTime * speed; }
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { parameters[id] = false; }
        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && v is bool b && b; }
        public bool GetBool(int id) { return parameters.TryGetValue(id, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f; }
        public float GetFloat(int id) { return parameters.TryGetValue(id, out var v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(StringToHash(name), out var v) && v is int i ? i : 0; }
        public int GetInteger(int id) { return parameters.TryGetValue(id, out var v) && v is int i ? i : 0; }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get { return false; } }
        public bool Play() { return false; }
        public bool Play(string animation) { return false; }
        public void Stop() { }
    }
}
