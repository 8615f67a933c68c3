// Stand-in for the Unity engine's camera (perspective projection only), and its rendering, audio,
// animation and canvas types as plain data holders: nothing is drawn and nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public Color backgroundColor;

        public static Camera main
            => Engine.objects.Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
                .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;
        float HalfHeight(float depth) => depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3(0.5f + 0.5f * local.x / (h * aspect), 0.5f + 0.5f * local.y / h, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x / pixelWidth - 0.5f) * 2f * h * aspect, (position.y / pixelHeight - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        internal readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        public int renderQueue = 2000;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (var c in source.colors) colors[c.Key] = c.Value;
            foreach (var c in source.textureScales) textureScales[c.Key] = c.Value;
            foreach (var c in source.textureOffsets) textureOffsets[c.Key] = c.Value;
        }

        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0);
        public void SetTextureScale(string propertyName, Vector2 value) => textureScales[propertyName] = value;
        public void SetTextureOffset(string propertyName, Vector2 value) => textureOffsets[propertyName] = value;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        Material[] instances;
        internal MaterialPropertyBlock propertyBlock;
        public bool enabled = true;

        public Material[] materials
        {
            get
            {
                if (instances == null) instances = sharedMaterials.Select(m => m == null ? new Material() : new Material(m)).ToArray();
                return instances;
            }
            set { instances = sharedMaterials = value; }
        }

        public Material material
        {
            get
            {
                if (materials.Length == 0) instances = new[] { new Material() };
                return instances[0];
            }
            set { materials = new[] { value }; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock = properties;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        /// <summary>
        /// These are plain fields here, so a caller that edits the returned array changes the mesh
        /// itself, while in Unity they are properties that copy the arrays in and out.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        /// <summary>
        /// Both recalculate methods do nothing in this stub, so bounds and normals stay as they
        /// were set, unlike Unity, which computes them from the vertices and triangles.
        /// </summary>
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            normals = new Vector3[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            Reinitialize(width, height);
        }

        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        /// <summary>
        /// ReadPixels and Apply are empty here, so pixels never come from the screen, whereas Unity
        /// copies the rendered screen area into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// This always gives an empty array, while Unity returns the encoded JPG data.
        /// </summary>
        public byte[] EncodeToJPG(int quality) => new byte[0];
    }

    public class Sprite : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, whereas in Unity it turns false by itself
        /// once a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "";
        public void Play(string stateName) => state = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// The layer index is ignored here, and the state is simply the name last passed to Play,
        /// since bools set through SetBool drive no transitions as they would in Unity.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public enum TextAnchor { MiddleRight = 5 }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    /// <summary>Stand-in for the Android side: every call on it is recorded, and nothing answers.</summary>
    public class AndroidJavaObject
    {
        public readonly string className;
        public readonly List<(string method, object[] args)> calls = new List<(string, object[])>();
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) => calls.Add((methodName, args));

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            calls.Add((methodName, args));
            // No Java code runs in this stub: the call is only recorded and the default of
            // ReturnType is returned.
            return default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        internal static readonly Dictionary<string, AndroidJavaObject> statics = new Dictionary<string, AndroidJavaObject>();
        public AndroidJavaClass(string className) : base(className) { }

        public FieldType GetStatic<FieldType>(string fieldName) where FieldType : AndroidJavaObject
        {
            string key = className + "." + fieldName;
            if (!statics.ContainsKey(key)) statics[key] = new AndroidJavaObject(fieldName);
            return (FieldType)statics[key];
        }
    }
}
