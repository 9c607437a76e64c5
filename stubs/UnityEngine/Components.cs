// Stand-in for Unity's audio, animation, particle, renderer and camera components as plain data (the engine
// can't be had here): nothing is heard or drawn; playing state is kept so the scripts can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool mute { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void PlayDelayed(float delay) => Play();

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop() => isPlaying = false;

        public void Pause() => isPlaying = false;
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string m_Tag;
        internal string m_Name;

        public bool IsTag(string tag) => m_Tag == tag;

        public bool IsName(string name) => m_Name == name;
    }

    /// <summary>Keeps the parameters the scripts set; plays no animation.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        string m_State = "";

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) => m_Parameters[name] = true;

        public void ResetTrigger(string name) => m_Parameters.Remove(name);

        public void SetBool(string name, bool value) => m_Parameters[name] = value;

        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out var v) && v is bool b && b;

        public void SetFloat(string name, float value) => m_Parameters[name] = value;

        public float GetFloat(string name) => m_Parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public void SetInteger(string name, int value) => m_Parameters[name] = value;

        public int GetInteger(string name) => m_Parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        public void Play(string stateName) => m_State = stateName;

        public void Play(string stateName, int layer) => m_State = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = m_State, m_Tag = "" };
    }

    public enum ParticleSystemSimulationSpace
    {
        Local,
        World,
        Custom
    }

    public enum ParticleSystemCurveMode
    {
        Constant,
        Curve,
        TwoCurves,
        TwoConstants
    }

    /// <summary>Keeps whether it plays; emits nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                this.constant = constant;
                constantMin = constant;
                curveMultiplier = 1f;
                curve = null;
            }

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constant = max;
                constantMin = min;
                curveMultiplier = 1f;
                curve = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                mode = ParticleSystemCurveMode.Curve;
                constant = 0f;
                constantMin = 0f;
                curveMultiplier = multiplier;
                this.curve = curve;
            }

            public ParticleSystemCurveMode mode { get; set; }

            public float constant { get; set; }

            public float constantMin { get; set; }

            public float curveMultiplier { get; set; }

            public AnimationCurve curve { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A view onto the particle system's data, as Unity's modules are.</summary>
        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem m_System;

            public bool enabled
            {
                get => m_System.m_Velocity.enabled;
                set => m_System.m_Velocity.enabled = value;
            }

            public ParticleSystemSimulationSpace space
            {
                get => m_System.m_Velocity.space;
                set => m_System.m_Velocity.space = value;
            }

            public MinMaxCurve x
            {
                get => m_System.m_Velocity.x;
                set => m_System.m_Velocity.x = value;
            }

            public MinMaxCurve y
            {
                get => m_System.m_Velocity.y;
                set => m_System.m_Velocity.y = value;
            }

            public MinMaxCurve z
            {
                get => m_System.m_Velocity.z;
                set => m_System.m_Velocity.z = value;
            }
        }

        internal class VelocityData
        {
            internal bool enabled;
            internal ParticleSystemSimulationSpace space;
            internal MinMaxCurve x;
            internal MinMaxCurve y;
            internal MinMaxCurve z;
        }

        internal VelocityData m_Velocity = new VelocityData();

        public bool isPlaying { get; private set; }

        public bool isStopped => !isPlaying;

        [Obsolete("startSpeed property is deprecated. Use main.startSpeed or main.startSpeedMultiplier instead.")]
        public float startSpeed { get; set; } = 5f;

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { m_System = this };

        public void Play() => Play(true);

        public void Play(bool withChildren) => SetPlaying(withChildren, true);

        public void Stop() => Stop(true);

        public void Stop(bool withChildren) => SetPlaying(withChildren, false);

        public void Clear()
        {
        }

        void SetPlaying(bool withChildren, bool playing)
        {
            isPlaying = playing;
            if (withChildren)
                foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
                    ps.isPlaying = playing;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        public bool flipY { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public void Clear()
        {
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, value);
        }

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public float widthMultiplier { get; set; } = 1f;

        public bool useWorldSpace { get; set; } = true;

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;

        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public static class SortingLayer
    {
        static readonly List<string> s_Layers = new List<string> { "Default" };

        /// <summary>The layer's value: its place in the order the layers were first named.</summary>
        public static int GetLayerValueFromName(string name)
        {
            lock (s_Layers)
            {
                if (!s_Layers.Contains(name))
                    s_Layers.Add(name);
                return s_Layers.IndexOf(name);
            }
        }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera, or any camera the scenes have, or a blank one.</summary>
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>();
                foreach (var c in cameras)
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                foreach (var c in cameras)
                    if (c.enabled)
                        return c;
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                return go.AddComponent<Camera>();
            }
        }

        public RenderTexture targetTexture { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public int cullingMask { get; set; } = -1;

        public float depth { get; set; }

        public void Render()
        {
        }

        /// <summary>Orthographic, centred on the camera, orthographicSize world units to half the screen height.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            var p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unitsPerPixel, p.y + (position.y - Screen.height / 2f) * unitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            var p = transform.position;
            return new Vector3((position.x - p.x) * pixelsPerUnit + Screen.width / 2f, (position.y - p.y) * pixelsPerUnit + Screen.height / 2f, position.z - p.z);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        public void Release()
        {
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }

        public float value { get; set; }
    }

    /// <summary>A curve through its keys, linear between them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys.AddRange(keys);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys => m_Keys.ToArray();

        public int length => m_Keys.Count;

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        public int AddKey(Keyframe key)
        {
            if (m_Keys.Exists(k => k.time == key.time))
                return -1;
            m_Keys.Add(key);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            return m_Keys.IndexOf(key);
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Count; i++)
                if (time <= m_Keys[i].time)
                {
                    var a = m_Keys[i - 1];
                    var b = m_Keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return m_Keys[m_Keys.Count - 1].value;
        }
    }
}
