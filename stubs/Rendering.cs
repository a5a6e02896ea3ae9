// Plain stand-in of the engine's camera, rendering, sound and animation, written for this project's
// scripts; not the engine's code. Nothing is drawn or heard: materials, lights, animators and audio
// sources keep what they are told so that the host can print it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One perspective projection from the camera's transform; screen origin at the bottom left.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Vector3 dir = transform.rotation * new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = (local.x / (local.z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width;
            float y = (local.y / (local.z * TanHalf) + 1f) * 0.5f * Screen.height;
            return new Vector3(x, y, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public class Texture : Object { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Host: a shader that the project holds, found afterwards by its name.</summary>
        public static void Add(string shaderName) { known[shaderName] = new Shader { name = shaderName }; }

        public static Shader Find(string shaderName)
        {
            return known.TryGetValue(shaderName, out Shader s) ? s : null;
        }

        public static int PropertyToID(string propertyName)
        {
            if (!ids.TryGetValue(propertyName, out int id)) ids[propertyName] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        Dictionary<int, Vector4> values = new Dictionary<int, Vector4>();

        public Shader shader;
        /// <summary>
        /// color is kept apart from the property values. In Unity, color reads and writes the
        /// shader's main colour property, so here SetVector on that property does not change it.
        /// </summary>
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        internal override Object CloneObject()
        {
            Material copy = (Material)base.CloneObject();
            copy.values = new Dictionary<int, Vector4>(values);
            return copy;
        }

        public void SetFloat(string propertyName, float value) { SetFloat(Shader.PropertyToID(propertyName), value); }
        public void SetFloat(int nameID, float value) { values[nameID] = new Vector4(value, 0f, 0f, 0f); }
        public float GetFloat(string propertyName) { return GetVector(propertyName).x; }
        public void SetVector(string propertyName, Vector4 value) { values[Shader.PropertyToID(propertyName)] = value; }

        public Vector4 GetVector(string propertyName)
        {
            return values.TryGetValue(Shader.PropertyToID(propertyName), out Vector4 v) ? v : new Vector4(0f, 0f, 0f, 0f);
        }
    }

    public class Renderer : Behaviour
    {
        Material instance;

        public Material sharedMaterial;

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance is null && sharedMaterial is not null)
                {
                    instance = Object.Instantiate(sharedMaterial);
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { instance = sharedMaterial = value; }
        }

        internal override Object CloneObject()
        {
            Renderer copy = (Renderer)base.CloneObject();
            copy.instance = null;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>Draws nothing; the rectangles drawn in the last frame's OnGUI are kept for the host.</summary>
    public static class GUI
    {
        static readonly List<Rect> drawing = new List<Rect>();

        public static Color color = Color.white;
        public static List<Rect> LastFrameDrawn { get; private set; } = new List<Rect>();

        public static void DrawTexture(Rect position, Texture image) { drawing.Add(position); }

        internal static void BeginFrame()
        {
            LastFrameDrawn = new List<Rect>(drawing);
            drawing.Clear();
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<int, bool> bools = new Dictionary<int, bool>();

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char ch in name) hash = unchecked(hash * 31 + ch);
            return hash;
        }

        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }

        internal override Object CloneObject()
        {
            Animator copy = (Animator)base.CloneObject();
            copy.bools = new Dictionary<int, bool>(bools);
            return copy;
        }
    }

    public class Animation : Behaviour
    {
        public string LastPlayed { get; private set; }

        public bool Play(string animation)
        {
            // This stub always reports success, unlike Unity, which returns false when the
            // animation can't be played.
            LastPlayed = animation;
            return true;
        }
    }

    public class AudioClip : Object { }

    /// <summary>Plays clips by recording them, with their volume.</summary>
    public class AudioSource : Behaviour
    {
        public List<KeyValuePair<AudioClip, float>> Played { get; private set; } = new List<KeyValuePair<AudioClip, float>>();

        public void PlayOneShot(AudioClip clip, float volumeScale) { Played.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }

        internal override Object CloneObject()
        {
            AudioSource copy = (AudioSource)base.CloneObject();
            copy.Played = new List<KeyValuePair<AudioClip, float>>();
            return copy;
        }
    }
}
