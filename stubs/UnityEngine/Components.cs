// Stand-in for Unity's built-in components that the scripts use: Camera (plain perspective),
// Light, RenderSettings, AudioSource (silent), Canvas and the Animator (bool and float parameters,
// states and clips set as fields in a view).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float Focal => Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 local = new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, Focal);
            return new Ray(transform.position, transform.rotation * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            if (Math.Abs(l.z) < 1e-5f) return new Vector3(Screen.width / 2f, Screen.height / 2f, l.z);
            return new Vector3(Screen.width / 2f + l.x * Focal / l.z, Screen.height / 2f + l.y * Focal / l.z, l.z);
        }
    }

    public class Light : Behaviour { public Color color = Color.white; }
    public class Canvas : Behaviour { }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color fogColor;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float minDistance = 1, maxDistance = 500, spatialBlend;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays here. isPlaying stays true until Stop, even for a clip that does not
        /// loop; Unity clears it when such a clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    [Serializable]
    public class AnimationClip
    {
        public string name;
        /// <summary>The state that plays this clip.</summary>
        public string state;
        [NonSerialized] internal List<AnimationEvent> eventList = new List<AnimationEvent>();
        public AnimationEvent[] events => eventList.ToArray();
        public void AddEvent(AnimationEvent e) => eventList.Add(e);
    }

    [Serializable]
    public class AnimatorState
    {
        public int layer;
        public string name;
        /// <summary>The bool parameter that enters the state.</summary>
        public string parameter;
        public float length = 1f;
    }

    public sealed class RuntimeAnimatorController
    {
        internal AnimationClip[] clips;
        public AnimationClip[] animationClips => clips;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime;
        public bool IsName(string name) => stateName == name;
    }

    public class Animator : Behaviour
    {
        public AnimatorState[] states = new AnimatorState[0];
        public AnimationClip[] clips = new AnimationClip[0];
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<int, (AnimatorState state, float since)> current = new Dictionary<int, (AnimatorState, float)>();

        public RuntimeAnimatorController runtimeAnimatorController => new RuntimeAnimatorController { clips = clips };
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
        /// <summary>
        /// SetBool switches this stub's state at once, the moment the bool changes; Unity's SetBool
        /// only stores the value, and the controller's transitions change the state on a later
        /// update.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            foreach (AnimatorState s in states.Where(s => s.parameter == name))
            {
                if (value) current[s.layer] = (s, Time.time);
                else if (current.TryGetValue(s.layer, out var c) && c.state == s)
                {
                    current.Remove(s.layer);
                    var other = states.LastOrDefault(o => o.layer == s.layer && GetBool(o.parameter));
                    if (other != null) current[s.layer] = (other, Time.time);
                }
            }
        }
        /// <summary>
        /// This stub's Rebind does nothing, so states and parameters stay as they are; Unity's
        /// Rebind resets the Animator.
        /// </summary>
        public void Rebind() { }

        /// <summary>Engine side, once a frame: an event of a playing clip whose time has just passed calls its method.</summary>
        internal void Tick()
        {
            foreach (var (state, since) in current.Values.ToList())
                foreach (AnimationClip clip in clips.Where(c => c.state == state.name))
                    foreach (AnimationEvent e in clip.eventList.ToList())
                    {
                        float now = (Time.time - since) % state.length, before = now - Time.deltaTime;
                        if (before < e.time && now >= e.time)
                            foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>())
                                Engine.Send(m, e.functionName);
                    }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            current.TryGetValue(layer, out var c)
                ? new AnimatorStateInfo { stateName = c.state.name, normalizedTime = (Time.time - c.since) / c.state.length }
                : new AnimatorStateInfo { stateName = "" };
    }
}

namespace UnityEngine
{
    /// <summary>Legacy animation: Play only marks it playing (nothing is drawn).</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
    }
}
