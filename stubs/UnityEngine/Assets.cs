// Stand-in for the Unity engine (UnityEngine): assets, an AssetBundle read from a folder, and WWW making real HTTP requests.
// A TextAsset comes from a file of the bundle's folder; a sprite, clip, material, font, texture or prefab that no
// file holds comes back as a blank placeholder of its name (art is not part of the project).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string text_;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { text_ = text; }
        public string text => text_;
        /// <summary>
        /// Re-encodes the text as UTF-8, so a file that is not UTF-8 text does not give back its
        /// own bytes, unlike Unity, which gives the raw file.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text_);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;
        /// <summary>
        /// Centred on the origin at 100 pixels per unit, whatever pivot Create was given.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here, while Unity gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; foreach (var p in source.properties) properties[p.Key] = p.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) => properties.TryGetValue(name, out object v) ? (float)v : 0f;
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) => properties.TryGetValue(name, out object v) ? (Color)v : Color.white;
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public Vector4 GetVector(string name) => properties.TryGetValue(name, out object v) ? (Vector4)v : default(Vector4);
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1 : 0;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>A bundle is a folder: a file of the folder is a TextAsset of its name without extension.</summary>
    public class AssetBundle : Object
    {
        readonly string folder;
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        bool unloaded;

        AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }

        public static AssetBundle LoadFromFile(string path) => new AssetBundle(path);

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            if (unloaded) throw new InvalidOperationException("The AssetBundle " + this.name + " was unloaded.");
            string key = type.Name + "/" + name;
            if (assets.TryGetValue(key, out Object found)) return found;
            Object asset;
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            if (type == typeof(TextAsset) || type == typeof(Object) && file != null)
            {
                if (file == null) return null;
                asset = new TextAsset(File.ReadAllText(file));
            }
            else if (type == typeof(GameObject))
            {
                var go = new GameObject(name);
                go.isAsset = true;
                asset = go;
            }
            else if (type == typeof(Sprite)) asset = new Sprite { rect = new Rect(0, 0, 100, 100) };
            else asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            assets[key] = asset;
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(GameObject));
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        /// <summary>
        /// The load runs before the request is returned, so the request is done at once, while
        /// Unity finishes it over later frames.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true };

        public Object[] LoadAllAssets()
        {
            if (!Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder).Select(f => LoadAsset(Path.GetFileNameWithoutExtension(f), typeof(TextAsset))).ToArray();
        }

        /// <summary>
        /// The argument is ignored and assets already handed out stay usable; with true, Unity
        /// destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>A real HTTP request; a coroutine that yields it resumes when the answer has come.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task<string> task;
        string error_;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = form == null
                ? client.GetStringAsync(url)
                : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ContinueWith(t => t.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string text => isDone && task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? task.Result : string.Empty;
        public string error
        {
            get
            {
                if (!isDone || task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion) return null;
                return error_ ??= task.Exception?.GetBaseException().Message ?? "canceled";
            }
        }
        public void Dispose() { }
    }
}
