// Stand-in for Unity 4 animation, audio, particles, renderers, materials, meshes, textures and text
// assets: they hold their data and advance with time; nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
        public float frameRate = 30f;
        public WrapMode wrapMode;

        public AnimationClip() { }

        public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Once)
        {
            this.name = name;
            this.length = length;
            this.wrapMode = wrapMode;
        }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public bool enabled;

        public float length { get { return clip.length; } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> m_states = new List<AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;

        public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
        }

        public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null)
                return false;
            foreach (AnimationState s in m_states)
                if (s != state)
                    s.enabled = false;
            if (!state.enabled)
                state.time = 0f;
            state.enabled = true;
            return true;
        }

        public void CrossFade(string name) { Play(name); }

        public void CrossFade(string name, float fadeLength) { Play(name); }

        public void Stop()
        {
            foreach (AnimationState s in m_states)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in m_states)
            {
                if (!s.enabled)
                    continue;
                s.time += dt * s.speed;
                if (s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong && s.wrapMode != WrapMode.ClampForever && s.time >= s.clip.length)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            Animation a = (Animation)source;
            clip = a.clip;
            wrapMode = a.wrapMode;
            foreach (AnimationState s in a.m_states)
                m_states.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode });
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private float m_startTime = -1f;

        public bool isPlaying
        {
            get
            {
                if (m_startTime < 0f || clip == null)
                    return false;
                return loop || Time.realtimeSinceStartup - m_startTime < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
            }
        }

        public void Play()
        {
            m_startTime = Time.realtimeSinceStartup;
            if (clip != null)
                Debug.Log("[Audio] " + clip.name);
        }

        public void Stop() { m_startTime = -1f; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        private float m_startTime = -1f;
        private bool m_stopped = true;

        public bool isPlaying { get { return !m_stopped && (loop || Time.time - m_startTime < duration); } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play()
        {
            m_startTime = Time.time;
            m_stopped = false;
        }

        public void Stop() { m_stopped = true; }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying)
                return true;
            if (withChildren)
                foreach (Transform child in transform)
                {
                    ParticleSystem p = child.GetComponent<ParticleSystem>();
                    if (p != null && p.IsAlive(true))
                        return true;
                }
            return false;
        }
    }

    public class ParticleEmitter : Component
    {
        public float maxEnergy = 1f;
        public float maxEmission = 10f;
        private float m_emitTime;
        private int m_count;

        public int particleCount { get { return Time.time - m_emitTime < maxEnergy ? m_count : 0; } }

        public void Emit()
        {
            m_emitTime = Time.time;
            m_count = Mathf.Max(1, (int)maxEmission);
        }
    }

    public class Shader : Object
    {
        internal List<string> m_properties;

        public Shader(string name, params string[] properties)
        {
            this.name = name;
            m_properties = new List<string>(properties);
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public int renderQueue = 2000;
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
            renderQueue = source.renderQueue;
            m_floats = new Dictionary<string, float>(source.m_floats);
        }

        public bool HasProperty(string propertyName) { return shader != null && shader.m_properties.Contains(propertyName); }

        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }

        public float GetFloat(string propertyName) { float v; return m_floats.TryGetValue(propertyName, out v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        private bool m_instanced;

        public Material[] materials
        {
            get
            {
                if (!m_instanced)
                {
                    m_instanced = true;
                    for (int i = 0; i < sharedMaterials.Length; i++)
                        if (sharedMaterials[i] != null)
                            sharedMaterials[i] = new Material(sharedMaterials[i]);
                }
                return (Material[])sharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = (Material[])value.Clone();
                m_instanced = true;
            }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; m_instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public SkinQuality quality;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        private Color[] m_colors = new Color[0];

        public Color[] colors
        {
            get { return m_colors; }
            set
            {
                if (value.Length != 0 && value.Length != vertices.Length)
                {
                    Debug.LogError("Mesh.colors is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                    return;
                }
                m_colors = value;
            }
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class TextAsset : Object
    {
        private string m_text;

        public TextAsset(string text) { m_text = text; }

        public string text { get { return m_text; } }
    }
}
