// Stand-in for the Unity engine's built-in components and assets, as plain state: Animator parameters and
// layer weights, AudioSource playing state, ParticleSystem playing, renderers, lights, cameras, textures.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal Dictionary<int, float> weights = new Dictionary<int, float>();
        public float speed { get; set; } = 1;
        public bool applyRootMotion { get; set; }
        /// <summary>Stand-in: the state last asked for by Play.</summary>
        public string currentState { get; private set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && v is bool b && b;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetFloat(string n, float v, float dampTime, float deltaTime) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public int GetInteger(string n) => parameters.TryGetValue(n, out var v) && v is int i ? i : 0;
        public void SetTrigger(string n) => parameters[n] = "trigger";
        public void ResetTrigger(string n) => parameters.Remove(n);
        /// <summary>Stand-in: whether the trigger was set and not reset.</summary>
        public bool IsTriggerSet(string n) => parameters.TryGetValue(n, out var v) && v as string == "trigger";
        public void SetLayerWeight(int layer, float w) => weights[layer] = w;
        public float GetLayerWeight(int layer) => weights.TryGetValue(layer, out var w) ? w : layer == 0 ? 1 : 0;
        public void Play(string state) => currentState = state;
        public void Play(string state, int layer) => currentState = state;
        public void Play(string state, int layer, float normalizedTime) => currentState = state;
        public void Rebind() { parameters.Clear(); }
        public static int StringToHash(string n) => n.GetHashCode();
        /// <summary>Seconds the animation has been advanced by Update.</summary>
        public float playbackTime { get; private set; }
        public void Update(float deltaTime) => playbackTime += deltaTime * speed;
        internal override void CopyFrom(Component src)
        {
            var a = (Animator)src;
            parameters = new Dictionary<string, object>(a.parameters); weights = new Dictionary<int, float>(a.weights);
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>Stand-in: clips given to PlayOneShot, in order.</summary>
        public List<AudioClip> oneShots { get; } = new List<AudioClip>();
        float wait;
        public void Play() { isPlaying = true; time = 0; wait = 0; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); wait = delay; }
        public void PlayOneShot(AudioClip c) => oneShots.Add(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => oneShots.Add(c);
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        internal override void EngineUpdate(float dt)
        {
            if (!isPlaying || !enabled) return;
            if (wait > 0) { wait -= Time.deltaTime; return; }
            time += Time.deltaTime * Math.Abs(pitch);
            if (clip != null && time >= clip.length) { if (loop) time %= clip.length; else { isPlaying = false; time = 0; } }
        }
    }

    public class AudioListener : Behaviour { public static float volume { get; set; } = 1; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public bool isPaused { get; private set; }
        public MainModule main => new MainModule(this);
        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; foreach (var c in Children(withChildren)) c.Play(false); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { isPlaying = false; foreach (var c in Children(withChildren)) c.Stop(false); }
        public void Pause() { isPaused = true; isPlaying = false; }
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { }
        IEnumerable<ParticleSystem> Children(bool with) => with ? GetComponentsInChildren<ParticleSystem>().Where(p => p != this) : Enumerable.Empty<ParticleSystem>();
        internal bool playOnAwake = true;
        internal Color startColor_ = Color.white;
        internal float duration_ = 5, simulationSpeed_ = 1;
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem p) { ps = p; }
            public MinMaxGradient startColor { get => ps.startColor_; set => ps.startColor_ = value.color; }
            public float duration { get => ps.duration_; set => ps.duration_ = value; }
            public float simulationSpeed { get => ps.simulationSpeed_; set => ps.simulationSpeed_ = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material m) { if (m != null) { props = new Dictionary<string, object>(m.props); color = m.color; } }
        public Color color { get; set; } = Color.white;
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : default;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0;
        public void EnableKeyword(string k) => props[k] = true;
        public void DisableKeyword(string k) => props.Remove(k);
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : default;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0;
        public void Clear() => props.Clear();
    }

    public class Renderer : Component
    {
        Material mat;
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public Material material { get => mat ??= new Material(); set => mat = value; }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => new[] { material }; set => mat = value.FirstOrDefault(); }
        internal MaterialPropertyBlock block = new MaterialPropertyBlock();
        public void SetPropertyBlock(MaterialPropertyBlock b) => block.props = new Dictionary<string, object>(b.props);
        public void GetPropertyBlock(MaterialPropertyBlock b) => b.props = new Dictionary<string, object>(block.props);
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }
    public class TrailRenderer : Renderer { public bool emitting { get; set; } = true; public float time { get; set; } = 5; }
    public class LineRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
        public float colorTemperature { get; set; } = 6570;
        public Color color { get; set; } = Color.white;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float fieldOfView { get; set; } = 60;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        // Perspective projection of the camera's view: viewport (0..1, 0..1, depth) and screen pixels.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformDirection(p - transform.position);
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = h * aspect;
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (local.z * w) / 2, 0.5f + local.y / (local.z * h) / 2, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = h * aspect;
            return transform.TransformDirection(new Vector3((v.x - 0.5f) * 2 * w * v.z, (v.y - 0.5f) * 2 * h * v.z, v.z)) + transform.position;
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int w, int h) { width = w; height = h; }
    }
    public class RenderTexture : Texture { }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }
    public class Mesh : Object { }
    public class Shader : Object { }

    public enum GradientMode { Blend, Fixed }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientMode mode { get; set; }
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
        public Color Evaluate(float t)
        {
            Color c = Pick(colorKeys.Select(k => (k.time, k.color)).ToArray(), t, Color.Lerp);
            float a = Pick(alphaKeys.Select(k => (k.time, k.alpha)).ToArray(), t, Mathf.Lerp);
            return new Color(c.r, c.g, c.b, a);
        }
        static T Pick<T>((float time, T v)[] keys, float t, Func<T, T, float, T> lerp)
        {
            keys = keys.OrderBy(k => k.time).ToArray();
            if (t <= keys[0].time) return keys[0].v;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time) return lerp(keys[i - 1].v, keys[i].v, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].v;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float t) => t;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public static class RectTransformUtility
    {
        // Where the ray from the camera through the screen point meets the rectangle's plane (no camera: overlay).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam == null) return true;
            Vector3 origin = cam.transform.position, dir = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1)) - origin;
            float den = Vector3.Dot(dir, rect.forward);
            if (Math.Abs(den) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - origin, rect.forward) / den;
            worldPoint = origin + dir * t;
            return t >= 0;
        }
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string html, out Color color)
        {
            color = Color.black;
            string h = html.TrimStart('#');
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (h.Length == 6) v = v << 8 | 0xff;
            color = new Color((v >> 24 & 0xff) / 255f, (v >> 16 & 0xff) / 255f, (v >> 8 & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }
}
