// Stand-in for UnityEngine.Resources (Unity engine, not available here): loads the src/Resources content copied
// under StandInEngine.AssetRoot. Text files give TextAssets, <path>.json gives a ScriptableObject (field values
// plus an optional "m_Script" class name), images give real textures; missing art is a blank placeholder named
// after the asset (loaded without a type, art of the folder it lies in: Textures, Materials, Audio), anything
// else missing (prefabs and text assets included) is null. Loaded assets are cached per path and type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Resolves a path by normalizing it to lower case with forward slashes, checking the per-path
    /// cache for an asset of the requested type, and then trying each file the lazily built index
    /// lists under that key until one gives that type, with a placeholder as the last resort.
    /// LoadAll walks the index in ordinal key order and never makes placeholders. Refresh, or a
    /// change of StandInEngine.AssetRoot, drops both the index and the cache.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly string[] s_AudioExtensions = { ".wav", ".ogg", ".mp3" };
        private static readonly Type[] s_PlaceholderTypes = { typeof(Texture2D), typeof(Sprite), typeof(Material), typeof(AudioClip), typeof(Font), typeof(Shader) };
        private static readonly Dictionary<string, Type> s_ArtFolders = new Dictionary<string, Type> { { "textures", typeof(Texture2D) }, { "materials", typeof(Material) }, { "audio", typeof(AudioClip) } };

        private static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>();
        private static readonly Dictionary<string, Type> s_ScriptTypes = new Dictionary<string, Type>();
        private static Dictionary<string, List<string>> s_Index;
        private static string s_IndexRoot;

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Load(path, systemTypeInstance, true);
        }

        private static Object Load(string path, Type systemTypeInstance, bool placeholder)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Type type = systemTypeInstance ?? typeof(Object);
            string key = Normalize(path);
            lock (s_Cache)
            {
                List<Object> cached;
                if (s_Cache.TryGetValue(key, out cached))
                {
                    cached.RemoveAll(a => a == null);
                    Object hit = cached.FirstOrDefault(a => type.IsInstanceOfType(a));
                    if (hit != null)
                    {
                        return hit;
                    }
                }
            }
            Object asset = null;
            List<string> files;
            if (Index().TryGetValue(key, out files))
            {
                foreach (string file in files)
                {
                    asset = LoadFile(file, type);
                    if (asset != null)
                    {
                        break;
                    }
                }
            }
            Type art = type;
            if (type == typeof(Object) && key.Contains('/'))
            {
                s_ArtFolders.TryGetValue(key.Substring(0, key.IndexOf('/')), out art);
            }
            if (asset == null && placeholder && s_PlaceholderTypes.Contains(art))
            {
                asset = CreatePlaceholder(art, AssetName(path.Replace('\\', '/').Trim('/')));
            }
            if (asset != null)
            {
                lock (s_Cache)
                {
                    List<Object> cached;
                    if (!s_Cache.TryGetValue(key, out cached))
                    {
                        cached = new List<Object>();
                        s_Cache[key] = cached;
                    }
                    cached.Add(asset);
                }
            }
            return asset;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string folder = Normalize(path ?? string.Empty);
            string prefix = folder.Length == 0 ? string.Empty : folder + "/";
            List<Object> assets = new List<Object>();
            foreach (string key in Index().Keys.OrderBy(k => k, StringComparer.Ordinal))
            {
                if (key == folder || key.StartsWith(prefix, StringComparison.Ordinal))
                {
                    Object asset = Load(key, type, false);
                    if (asset != null)
                    {
                        assets.Add(asset);
                    }
                }
            }
            return assets.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // Unity's Resources.LoadAsync returns a request that finishes on a later frame; this
            // request is already done and holds the asset, or null, when it is returned.
            return new ResourceRequest(Load(path));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unity unloads assets that nothing references any more; here nothing is unloaded or
            // evicted from the cache, and the returned operation is already done.
            return new ResourceRequest(null);
        }

        internal static void Add(string path, Object asset)
        {
            Index();
            lock (s_Cache)
            {
                List<Object> cached;
                if (!s_Cache.TryGetValue(Normalize(path), out cached))
                {
                    cached = new List<Object>();
                    s_Cache[Normalize(path)] = cached;
                }
                // Ahead of an asset of the same type loaded before it.
                cached.Insert(0, asset);
            }
        }

        internal static void Refresh()
        {
            lock (s_Cache)
            {
                s_Index = null;
                s_Cache.Clear();
            }
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        private static string AssetName(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        private static Dictionary<string, List<string>> Index()
        {
            string root = StandInEngine.AssetRoot;
            lock (s_Cache)
            {
                if (s_Index != null && s_IndexRoot == root)
                {
                    return s_Index;
                }
                Dictionary<string, List<string>> index = new Dictionary<string, List<string>>();
                if (Directory.Exists(root))
                {
                    foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                        string key = Normalize(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length));
                        List<string> files;
                        if (!index.TryGetValue(key, out files))
                        {
                            files = new List<string>();
                            index[key] = files;
                        }
                        files.Add(file);
                    }
                }
                if (s_IndexRoot != root)
                {
                    s_Cache.Clear();
                }
                s_Index = index;
                s_IndexRoot = root;
                return index;
            }
        }

        private static Object LoadFile(string file, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (extension == ".json" && (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                ScriptableObject asset = LoadScriptableObject(file, name, type);
                if (asset != null || type != typeof(Object))
                {
                    return asset;
                }
            }
            if (s_TextExtensions.Contains(extension))
            {
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, File.ReadAllBytes(file)) : null;
            }
            if (s_ImageExtensions.Contains(extension))
            {
                if (type == typeof(Sprite))
                {
                    Texture2D texture = LoadTexture(file, name);
                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprite.name = name;
                    return sprite;
                }
                return type.IsAssignableFrom(typeof(Texture2D)) ? LoadTexture(file, name) : null;
            }
            if (s_AudioExtensions.Contains(extension))
            {
                // Unity decodes the audio file into clip data; here the file is never read, and
                // the clip is a placeholder named after the file.
                return type.IsAssignableFrom(typeof(AudioClip)) ? CreatePlaceholder(typeof(AudioClip), name) : null;
            }
            if (extension == ".mat")
            {
                return type.IsAssignableFrom(typeof(Material)) ? CreatePlaceholder(typeof(Material), name) : null;
            }
            if (extension == ".shader")
            {
                return type.IsAssignableFrom(typeof(Shader)) ? CreatePlaceholder(typeof(Shader), name) : null;
            }
            if (extension == ".ttf" || extension == ".otf")
            {
                return type.IsAssignableFrom(typeof(Font)) ? CreatePlaceholder(typeof(Font), name) : null;
            }
            return null;
        }

        private static ScriptableObject LoadScriptableObject(string file, string name, Type requested)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    JsonElement root = document.RootElement;
                    if (root.ValueKind != JsonValueKind.Object)
                    {
                        return null;
                    }
                    Type type = requested;
                    JsonElement script;
                    if (root.TryGetProperty("m_Script", out script) && script.ValueKind == JsonValueKind.String)
                    {
                        type = FindScriptType(script.GetString());
                        if (type == null)
                        {
                            Debug.LogWarning("Resources: no class " + script.GetString() + " for " + file);
                            return null;
                        }
                    }
                    if (!typeof(ScriptableObject).IsAssignableFrom(type) || !requested.IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
                    {
                        return null;
                    }
                    return ScriptableObject.CreateInstance(type, instance =>
                    {
                        instance.name = name;
                        SerializedFields.Fill(instance, root);
                    });
                }
            }
            catch (JsonException exception)
            {
                Debug.LogError("Resources: bad JSON in " + file + ": " + exception.Message);
                return null;
            }
        }

        private static Type FindScriptType(string name)
        {
            lock (s_ScriptTypes)
            {
                Type found;
                if (s_ScriptTypes.TryGetValue(name, out found))
                {
                    return found;
                }
                Type byShortName = null;
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (System.Reflection.ReflectionTypeLoadException exception)
                    {
                        types = exception.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type type in types)
                    {
                        if (!typeof(ScriptableObject).IsAssignableFrom(type))
                        {
                            continue;
                        }
                        if (type.FullName == name)
                        {
                            found = type;
                            break;
                        }
                        if (type.Name == name && byShortName == null)
                        {
                            byShortName = type;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                found = found ?? byShortName;
                s_ScriptTypes[name] = found;
                return found;
            }
        }

        private static Texture2D LoadTexture(string file, string name)
        {
            Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture.LoadImage(File.ReadAllBytes(file));
            texture.name = name;
            return texture;
        }

        private static Object CreatePlaceholder(Type type, string name)
        {
            Object asset;
            if (type == typeof(Texture2D))
            {
                asset = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            }
            else if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                texture.name = name;
                asset = Sprite.Create(texture, new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Material))
            {
                asset = new Material(Shader.Find("Standard"));
            }
            else if (type == typeof(Shader))
            {
                asset = Shader.Find(name);
            }
            else
            {
                try
                {
                    asset = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    Debug.LogWarning("Resources: no placeholder can be made for " + type.Name + " " + name);
                    return null;
                }
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }
    }
}
