// Stand-in for Unity's audio, animation, particle, renderer and camera components as plain data (the engine
// can't be had here): nothing is heard or drawn, and the clips are blank, so they last no time (or the time
// an animator's controller gives them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool mute { get; set; }

        public bool loop { get; set; }

        /// <summary>A blank clip lasts no time, so only a looping one goes on playing.</summary>
        public bool isPlaying => m_Playing && loop && clip != null;

        public void Play() => m_Playing = true;

        public void PlayDelayed(float delay) => Play();

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop() => m_Playing = false;
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The triggers whose transitions lead to the End-tagged state, as the controller asset holds
        /// them; when none are named, every state ends as its blank animation does.</summary>
        public string[] EndTriggers { get; set; }

        /// <summary>The length in seconds of the clip a trigger, bool or Play starts; a blank one (0) has run by
        /// the next frame.</summary>
        public float ClipLength { get; set; }

        /// <summary>The longer clips the asset plays while one of these bools is set (the longest of those set).</summary>
        public Dictionary<string, float> ClipLengthsByBool { get; set; }

        /// <summary>The trigger whose transition leads to the End-tagged state at once, cutting the clip short.</summary>
        public string SkipTrigger { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal bool m_Finished;

        /// <summary>The state the animator rests in once its (blank) animation has run matches the tag the
        /// scripts gave it; before that, none.</summary>
        public bool IsTag(string tag) => m_Finished;
    }

    /// <summary>Keeps the parameters the scripts set. Its clips are blank: whatever a trigger, bool or Play
    /// starts has run to its end by the next frame, or once the game time has run the length its controller
    /// gives the clip (or at once after its skip trigger); a controller that names its End triggers reaches the
    /// End-tagged state only after one of them (and leaves it at any other trigger).</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        int m_ChangedFrame = -1;
        float m_ChangedTime;
        bool m_EndTriggered;
        bool m_Skipped;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        void Changed()
        {
            m_ChangedFrame = Time.frameCount;
            m_ChangedTime = Time.time;
        }

        float ClipLength()
        {
            float length = runtimeAnimatorController?.ClipLength ?? 0f;
            if (runtimeAnimatorController?.ClipLengthsByBool != null)
                foreach (var pair in runtimeAnimatorController.ClipLengthsByBool)
                    if (m_Parameters.TryGetValue(pair.Key, out var set) && (bool)set)
                        length = Math.Max(length, pair.Value);
            return length;
        }

        public void SetTrigger(string name)
        {
            m_Parameters[name] = true;
            m_EndTriggered = runtimeAnimatorController?.EndTriggers != null && Array.IndexOf(runtimeAnimatorController.EndTriggers, name) >= 0;
            m_Skipped = name == runtimeAnimatorController?.SkipTrigger;
            Changed();
        }

        public void ResetTrigger(string name) => m_Parameters.Remove(name);

        public void SetBool(string name, bool value)
        {
            m_Parameters[name] = value;
            Changed();
        }

        public void Play(string stateName) => Changed();

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo
            {
                m_Finished = isActiveAndEnabled && Time.frameCount > m_ChangedFrame &&
                    (runtimeAnimatorController?.EndTriggers == null || m_EndTriggered) &&
                    (m_Skipped || Time.time >= m_ChangedTime + ClipLength())
            };
    }

    public enum ParticleSystemSimulationSpace
    {
        Local
    }

    /// <summary>Emits nothing; the settings the scripts make are kept.</summary>
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            readonly float m_Multiplier;
            readonly float m_Constant;
            readonly AnimationCurve m_Curve;

            public MinMaxCurve(float min, float max)
            {
                m_Multiplier = min;
                m_Constant = max;
                m_Curve = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                m_Multiplier = multiplier;
                m_Constant = 0f;
                m_Curve = curve;
            }
        }

        /// <summary>A view onto the particle system's settings, as Unity's modules are.</summary>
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

        [Obsolete("startSpeed property is deprecated. Use main.startSpeed or main.startSpeedMultiplier instead.")]
        public float startSpeed { get; set; } = 5f;

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { m_System = this };

        public void Play()
        {
        }

        public void Play(bool withChildren)
        {
        }

        public void Stop(bool withChildren)
        {
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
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

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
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
        const float OrthographicSize = 5f;

        /// <summary>The first enabled camera the scenes have, or a new blank one.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled)
                        return c;
                return new GameObject("Main Camera").AddComponent<Camera>();
            }
        }

        public RenderTexture targetTexture { get; set; }

        /// <summary>The layers it draws, one bit a layer (all to begin with).</summary>
        public int cullingMask { get; set; } = -1;

        public void Render()
        {
        }

        /// <summary>Orthographic, centred on the camera, five world units to half the screen's height.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * OrthographicSize / Screen.height;
            var p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unitsPerPixel, p.y + (position.y - Screen.height / 2f) * unitsPerPixel, p.z + position.z);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>The keys the scripts add, kept in time order.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        List<Vector2> m_Keys = new List<Vector2>();

        public int AddKey(float time, float value)
        {
            if (m_Keys.Exists(k => k.x == time))
                return -1;
            int index = m_Keys.FindIndex(k => k.x > time);
            if (index < 0)
                index = m_Keys.Count;
            m_Keys.Insert(index, new Vector2(time, value));
            return index;
        }
    }
}
