// Stand-in for the Unity engine's modules as plain state: SceneManagement (the host's build scene list),
// Audio mixers, AI navigation (straight-line agents), Playables (PlayableDirector), VFX, Video, Rendering
// volumes, HDRP decals and camera data, and the Serialization namespace.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene
        {
            buildIndex = Host.activeScene,
            name = Host.activeScene >= 0 && Host.activeScene < Host.scenes.Count ? Host.scenes[Host.activeScene].name : ""
        };
        static int IndexOf(string name)
        {
            int i = Host.scenes.FindIndex(s => s.name == name);
            // An unknown name throws here, unlike Unity, which logs an error and loads nothing.
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }
        public static void LoadScene(int index) => LoadSceneAsync(index);
        public static void LoadScene(string name) => LoadSceneAsync(name);
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(IndexOf(name));
        public static AsyncOperation LoadSceneAsync(int index)
        {
            // An index outside the host's scene list throws here, unlike Unity, which logs an
            // error instead of throwing.
            if (index < 0 || index >= Host.scenes.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded");
            var op = new AsyncOperation { sceneIndex = index };
            Host.pendingLoad = op;
            return op;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and stored, and the call returns true, unlike Unity, which returns
        /// false for a parameter the mixer does not expose. GetFloat therefore fails only for names
        /// never set.
        /// </summary>
        public bool SetFloat(string n, float v) { values[n] = v; return true; }
        public bool GetFloat(string n, out float v) => values.TryGetValue(n, out v);
    }
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>
        /// This always succeeds and returns the source point unchanged, ignoring maxDistance and
        /// areaMask, unlike Unity, which returns false when no navigation mesh point lies within
        /// maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = source };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        bool hasPath;
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public bool pathPending => false;
        public bool isPathStale => false;
        public Vector3 destination { get => dest; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, dest) : 0;
        public bool SetDestination(Vector3 target) { dest = target; hasPath = true; return true; }
        /// <summary>
        /// The agent moves in a straight line at a constant speed, ignoring acceleration and
        /// obstacles, unlike Unity's path-following agent.
        /// </summary>
        internal override void EngineUpdate(float dt)
        {
            if (!enabled || isStopped || !hasPath) return;
            Vector3 pos = transform.position, to = dest - pos;
            if (to.magnitude <= stoppingDistance) return;
            Vector3 next = Vector3.MoveTowards(pos, dest, speed * Time.deltaTime);
            if (updateRotation && new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
            transform.position = next;
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
    public enum DirectorWrapMode { Hold, Loop, None }

    public class PlayableAsset : ScriptableObject
    {
        public double duration { get; set; } = 1;
    }

    public struct PlayableGraph
    {
        internal PlayableDirector director;
        public bool IsPlaying() => director != null && director.state == PlayState.Playing;
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public double time { get; set; }
        public double duration => playableAsset?.duration ?? 0;
        public PlayState state { get; private set; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public bool playOnAwake { get; set; } = true;
        public PlayableGraph playableGraph => new PlayableGraph { director = this };
        public void Play() { state = PlayState.Playing; }
        public void Pause() { state = PlayState.Paused; }
        public void Resume() => state = PlayState.Playing;
        public void Stop() { state = PlayState.Paused; time = 0; }
        void OnEnable() { if (playOnAwake && playableAsset != null && state != PlayState.Playing) Play(); }
        internal override void EngineUpdate(float dt)
        {
            if (state != PlayState.Playing || !enabled) return;
            time += Time.deltaTime;
            if (time < duration) return;
            if (extrapolationMode == DirectorWrapMode.Loop) time %= Math.Max(duration, 1e-3);
            else if (extrapolationMode == DirectorWrapMode.None) Stop();
            else time = duration;
        }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
        internal bool playing = true;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void SetFloat(string n, float v) => values[n] = v;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; } = 1;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public VideoClip clip { get; set; }
        public double time { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        void OnEnable() { if (playOnAwake) Play(); }
        internal override void EngineUpdate(float dt)
        {
            if (!isPlaying || !enabled || clip == null) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            if (isLooping) time -= clip.length; else { isPlaying = false; }
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public float weight { get; set; } = 1;
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public class DecalProjector : Behaviour
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class HDAdditionalCameraData : Behaviour
    {
        public Color backgroundColorHDR { get; set; }
        public LayerMask volumeLayerMask { get; set; } = 1;
    }
}

namespace UnityEngine.Serialization
{
    internal static class Placeholder { }
}

namespace VisualDesignCafe.Rendering.Nature { internal static class Placeholder { } }
namespace Variables { internal static class Placeholder { } }
