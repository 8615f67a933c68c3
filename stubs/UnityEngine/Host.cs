// The host's entry into the engine stand-in; no engine API. The start and the tests use it to load
// a scene built in code, register assets and layer names, set the device (screen, platform,
// language, storage), run frames and deliver input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        public static void LoadScene(Action build)
        {
            Engine.Reset();
            Input.touches.Clear();
            Input.keys.Clear();
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Engine.loading = true;
            try
            {
                build();
            }
            finally
            {
                Engine.loading = false;
            }
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) Engine.Activate(go);
        }

        /// <summary>Builds a prefab asset: it is not in the scene, so its scripts don't run.</summary>
        public static GameObject Asset(string path, Action<GameObject> build)
        {
            Engine.buildingAsset = true;
            try
            {
                var go = new GameObject(path);
                build(go);
                Engine.assets[path] = go;
                return go;
            }
            finally
            {
                Engine.buildingAsset = false;
            }
        }

        public static void Register(string path, Object asset) => Engine.assets[path] = asset;
        public static void SetLayer(int layer, string name) => LayerMask.names[layer] = name;

        public static void SetDevice(int width, int height, RuntimePlatform platform, SystemLanguage language, string persistentDataPath)
        {
            Screen.width = width;
            Screen.height = height;
            Application.platform = platform;
            Application.systemLanguage = language;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
        }

        public static void Frame(float dt = 1f / 60f, params Touch[] touches)
        {
            Input.touches = new List<Touch>(touches);
            if (touches.Length > 0) Input.mousePosition = touches[0].position;
            Input.mouseDown = touches.Length > 0 && touches[0].phase != TouchPhase.Ended;
            try
            {
                Engine.Frame(dt);
            }
            finally
            {
                Input.touches.Clear();
            }
        }

        public static void Step(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
        }

        public static void HoldKey(KeyCode key, bool down)
        {
            if (down) Input.keys.Add(key);
            else Input.keys.Remove(key);
        }

        /// <summary>The physics engine's contact: sends the collision message to the object that was hit.</summary>
        public static void Contact(GameObject self, Collider2D other, Vector2 relativeVelocity, Vector2 point, string message = "OnCollisionEnter2D")
        {
            var collision = new Collision2D
            {
                collider = other,
                rigidbody = other.GetComponent<Rigidbody2D>(),
                relativeVelocity = relativeVelocity,
                contacts = new[] { new ContactPoint2D { point = point, relativeVelocity = relativeVelocity } }
            };
            self.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
        }
    }
}
