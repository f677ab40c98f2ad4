// Stand-in for Unity's built-in components and services (UnityEngine): Transform and RectTransform,
// Camera, SpriteRenderer, ParticleSystem, AudioSource and AudioClip, Resources, Time, Debug,
// Application and TextAnchor. Positions are plain offsets from the parent (no rotation or scale).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent => parentTransform;

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Keeps localPosition, so the world position changes. Unity's SetParent keeps the world
        /// position by default and changes the local one instead.
        /// </summary>
        public void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            // This is the same as localPosition here. Unity measures anchoredPosition from the
            // anchors' reference point.
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>
        /// Gives the first active, enabled camera in creation order, whatever its tag. Unity's
        /// Camera.main needs the MainCamera tag.
        /// </summary>
        public static Camera main => StandIn.Engine.Active<Camera>().FirstOrDefault();
    }

    public sealed class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; the blank placeholder clips shipped here are silent and last no time.</summary>
        public float length;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float startTime;

        public bool isPlaying => playing && (loop || clip == null || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }

    public static class Resources
    {
        /// <summary>The assets in a folder under the Resources folder shipped beside the program.</summary>
        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(dir)) return new T[0];
            // Every file becomes an empty T that holds only its file name, and no content is read.
            // Unity loads the assets themselves.
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }
}
