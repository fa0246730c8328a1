// Stand-in for the Unity engine's built-in components and assets: colliders and the physics
// query, the animator, renderers, materials, shaders, sprites, asset bundles and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        /// <summary>
        /// Stand-in only: the host makes the contact it sends as "OnCollisionEnter".
        /// </summary>
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public struct LayerMask
    {
        private static readonly string[] layers = { "Default", "character" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var layerName in layerNames)
            {
                var layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }

            return mask;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The colliders on objects active in the scene whose position lies within the
        /// radius and whose layer is in the mask.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Engine.roots.ToArray()
                .SelectMany(root => root.GetComponentsInChildren<Collider>(true))
                .Where(c => c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0 &&
                            Vector3.Distance(c.transform.position, position) <= radius)
                .ToArray();
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Component
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set => m_Controller = value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out var value) ? value : 0f;
        }

        public void SetTrigger(string name)
        {
        }
    }

    public class Shader : Object
    {
        private static readonly List<Shader> hostShaders = new List<Shader>();

        /// <summary>
        /// A shader the game has, by name; null when it has none of that name.
        /// </summary>
        public static Shader Find(string name)
        {
            return hostShaders.FirstOrDefault(s => s.name == name);
        }

        /// <summary>
        /// Stand-in only: the host declares a shader the game has, so that Find returns it.
        /// </summary>
        public static Shader StandInRegister(string name)
        {
            var shader = new Shader { name = name };
            hostShaders.Add(shader);
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_Materials = new Material[0];

        private bool instanced;

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])value.Clone();
        }

        /// <summary>
        /// Reading gives this renderer its own copies of its materials, once; setting assigns
        /// copies of the given ones.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }

                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// Reads the placeholder bundle format: plain text, one asset a line, tab-separated - its path,
    /// its type and, for a prefab, the components it carries (comma-separated). Types are looked up
    /// by name in the loaded assemblies.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private Stream stream;

        /// <summary>
        /// As in the engine, the bundle reads its assets from the stream as they are loaded, so the
        /// stream must stay open.
        /// </summary>
        public static AssetBundle LoadFromStream(Stream stream)
        {
            return new AssetBundle { stream = stream };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!loaded.TryGetValue(name, out var asset))
            {
                var columns = Entry(name);
                if (columns == null)
                {
                    return null;
                }

                asset = Create(columns);
                loaded[name] = asset;
            }

            return asset as T;
        }

        private string[] Entry(string name)
        {
            stream.Position = 0;
            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var columns = line.Split('\t');
                if (columns[0] == name)
                {
                    return columns;
                }
            }

            return null;
        }

        private static Type FindType(string typeName)
        {
            return new[] { typeName, "UnityEngine." + typeName }
                .SelectMany(name => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)))
                .FirstOrDefault(t => t != null);
        }

        private static Object Create(string[] columns)
        {
            var assetName = Path.GetFileNameWithoutExtension(columns[0]);
            var type = FindType(columns[1]) ?? throw new InvalidDataException("Unknown asset type " + columns[1]);
            if (type == typeof(GameObject))
            {
                var prefab = new GameObject(assetName, false) { isAsset = true };
                var components = columns.Length > 2 ? columns[2].Split(',') : new string[0];
                foreach (var component in components.Where(c => c.Trim().Length > 0))
                {
                    prefab.AddComponent(FindType(component.Trim()) ?? throw new InvalidDataException("Unknown component " + component));
                }

                return prefab;
            }

            var asset = typeof(ScriptableObject).IsAssignableFrom(type)
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            asset.name = assetName;
            return asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { name = "start" };

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static Scene CreateScene(string sceneName)
        {
            return new Scene { name = sceneName };
        }

        public static bool SetActiveScene(Scene scene)
        {
            active = scene;
            return true;
        }

        /// <summary>
        /// Destroys every root object not kept with DontDestroyOnLoad, then makes the named scene
        /// the active one.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var root in Engine.roots.ToArray())
            {
                if (!root.dontDestroyOnLoad)
                {
                    Object.Destroy(root);
                }
            }

            active = new Scene { name = sceneName };
        }
    }
}
