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
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && v is bool b && b;
        public void SetFloat(string n, float v) => parameters[n] = v;
        /// <summary>
        /// A trigger set here stays set until ResetTrigger, because no state machine runs to
        /// consume it. In Unity, a transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string n) => parameters[n] = "trigger";
        public void ResetTrigger(string n) => parameters.Remove(n);
        /// <summary>Stand-in: whether the trigger was set and not reset.</summary>
        public bool IsTriggerSet(string n) => parameters.TryGetValue(n, out var v) && v as string == "trigger";
        public void SetLayerWeight(int layer, float w) => weights[layer] = w;
        public float GetLayerWeight(int layer) => weights.TryGetValue(layer, out var w) ? w : layer == 0 ? 1 : 0;
        internal string state;
        public void Play(string state) => this.state = state;
        /// <summary>Seconds the animation has been advanced by Update.</summary>
        public float playbackTime { get; private set; }
        /// <summary>
        /// Update here only advances playbackTime by deltaTime times speed. Unity's Animator.Update
        /// evaluates the state machine and poses the model.
        /// </summary>
        public void Update(float deltaTime) => playbackTime += deltaTime * speed;
        internal override void CopyFrom(Component src)
        {
            var a = (Animator)src;
            parameters = new Dictionary<string, object>(a.parameters); weights = new Dictionary<int, float>(a.weights);
        }
    }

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
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>Stand-in: clips given to PlayOneShot, in order.</summary>
        public List<AudioClip> oneShots { get; } = new List<AudioClip>();
        float wait;
        public void Play() { isPlaying = true; time = 0; wait = 0; }
        public void PlayDelayed(float delay) { Play(); wait = delay; }
        /// <summary>
        /// PlayOneShot only appends the clip to oneShots and plays nothing, unlike Unity, which
        /// plays the clip alongside the source's own clip.
        /// </summary>
        public void PlayOneShot(AudioClip c) => oneShots.Add(c);
        public void Stop() => isPlaying = false;
        internal override void EngineUpdate(float dt)
        {
            if (!isPlaying || !enabled) return;
            if (wait > 0) { wait -= Time.deltaTime; return; }
            time += Time.deltaTime * Math.Abs(pitch);
            if (clip != null && time >= clip.length) { if (loop) time %= clip.length; else { isPlaying = false; time = 0; } }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = true; foreach (var c in Children(withChildren)) c.Play(false); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { isPlaying = false; foreach (var c in Children(withChildren)) c.Stop(false); }
        IEnumerable<ParticleSystem> Children(bool with) => with ? GetComponentsInChildren<ParticleSystem>().Where(p => p != this) : Enumerable.Empty<ParticleSystem>();
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0;
        public void EnableKeyword(string k) => props[k] = true;
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : default;
    }

    public class Renderer : Component
    {
        Material mat;
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        /// <summary>
        /// Reading material here makes one blank Material and then returns that same object.
        /// Unity's Renderer.material gives a per-renderer copy of the shared material.
        /// </summary>
        public Material material { get => mat ??= new Material(); set => mat = value; }
        internal MaterialPropertyBlock block = new MaterialPropertyBlock();
        public void SetPropertyBlock(MaterialPropertyBlock b) => block.props = new Dictionary<string, object>(b.props);
        public void GetPropertyBlock(MaterialPropertyBlock b) => b.props = new Dictionary<string, object>(block.props);
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public float colorTemperature { get; set; } = 6570;
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float fieldOfView { get; set; } = 60;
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
    }
    public class Texture2D : Texture
    {
    }
    public class Sprite : Object
    {
    }

    [Serializable]
    public class Gradient
    {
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
            // Only six- or eight-digit hex codes parse here. Unity's version also takes three- and
            // four-digit codes such as #RGB and named colours such as red.
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (h.Length == 6) v = v << 8 | 0xff;
            color = new Color((v >> 24 & 0xff) / 255f, (v >> 16 & 0xff) / 255f, (v >> 8 & 0xff) / 255f, (v & 0xff) / 255f);
            return true;
        }
    }
}
