// Stand-in for Unity's assets and downloads: AssetBundle and Resources (a JSON text describes named assets), WWW, WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object { }
	public class TextAsset : Object { public string text { get; internal set; } }
	/// <summary>
	/// The width and height are ignored, and no pixels are kept.
	/// </summary>
	public class Texture2D : Object { public Texture2D(int width, int height) { } }
	public class Sprite : Object
	{
		/// <summary>
		/// The texture, rect and pivot are ignored, so the sprite holds no image.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = "sprite" }; }
	}
	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Holds no samples; the channels and stream arguments are ignored.
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// Named assets read from a JSON object: name -> { "type": ..., "components"/"fields"/"length"/"children" }.
	public class AssetBundle : Object
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		// As in Unity, a bundle file can't be loaded again while a copy of it is loaded: Unload frees it. A new launch starts with none.
		internal static readonly HashSet<string> loadedFiles = new HashSet<string>();
		string file;
		readonly Dictionary<string, JsonElement> descriptions = new Dictionary<string, JsonElement>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static AssetBundle FromJson(string text)
		{
			var bundle = new AssetBundle();
			foreach (var p in JsonDocument.Parse(text).RootElement.EnumerateObject()) bundle.descriptions[p.Name] = p.Value;
			return bundle;
		}

		public Object LoadAsset(string name, Type type)
		{
			Object asset = Make(name);
			return type.IsInstanceOfType(asset) ? asset : null;
		}
		/// <summary>
		/// unloadAllLoadedObjects is ignored, so assets already loaded from the bundle stay usable,
		/// whereas Unity destroys them when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { if (file != null) loadedFiles.Remove(file); file = null; }

		internal static AssetBundle Load(string file, string text)
		{
			if (!loadedFiles.Add(file))
			{
				Debug.LogError("The AssetBundle '" + file + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			var bundle = FromJson(text);
			bundle.file = file;
			return bundle;
		}

		Object Make(string name)
		{
			if (loaded.TryGetValue(name, out var done)) return done;
			if (!descriptions.TryGetValue(name, out var d)) return null;
			string type = d.GetProperty("type").GetString();
			Object asset = type == "GameObject" ? MakeGameObject(name, d)
				: type == "AudioClip" ? new AudioClip { length = d.GetProperty("length").GetSingle() }
				: type == "Sprite" ? Sprite.Create(null, new Rect(), Vector2.zero)
				: type == "Texture2D" ? new Texture2D(1, 1)
				: (Object)Activator.CreateInstance(FindType(type), true);
			asset.name = name;
			loaded[name] = asset;
			if (d.TryGetProperty("fields", out var fields)) SetFields(asset, fields);
			return asset;
		}

		GameObject MakeGameObject(string name, JsonElement d)
		{
			var go = new GameObject(name);
			EngineHost.MakePrefab(go);
			if (d.TryGetProperty("components", out var components))
				foreach (var c in components.EnumerateObject()) SetFields(go.GetComponent(FindType(c.Name)) ?? go.AddComponent(FindType(c.Name)), c.Value);
			if (d.TryGetProperty("children", out var children))
				foreach (var c in children.EnumerateObject()) MakeGameObject(c.Name, c.Value).transform.parent = go.transform;
			return go;
		}

		void SetFields(object target, JsonElement values)
		{
			foreach (var p in values.EnumerateObject())
			{
				var field = target.GetType().GetField(p.Name);
				var property = field == null ? target.GetType().GetProperty(p.Name) : null;
				Type t = field?.FieldType ?? property.PropertyType;
				object v = typeof(Object).IsAssignableFrom(t) ? Make(p.Value.GetString()) : p.Value.Deserialize(t, options);
				if (field != null) field.SetValue(target, v); else property.SetValue(target, v);
			}
		}

		static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => (t.Name == name || t.FullName == name) && typeof(Object).IsAssignableFrom(t));
		}
	}

	public static class Resources
	{
		/// TextAsset: dataPath/Resources/&lt;path&gt;.txt; else the asset named as the path's last part in &lt;path&gt;.json.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path);
			string name = Path.GetFileName(path);
			if (systemTypeInstance == typeof(TextAsset))
				return File.Exists(file + ".txt") ? new TextAsset { name = name, text = File.ReadAllText(file + ".txt") } : null;
			return File.Exists(file + ".json") ? AssetBundle.FromJson(File.ReadAllText(file + ".json")).LoadAsset(name, systemTypeInstance) : null;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// Done in the constructor. Every http(s) request goes to redirectTo (the content server stand-in), keeping its path.
	public class WWW : IDisposable
	{
		public static string redirectTo;
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		AssetBundle bundle;

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// isDone is always true and progress always 1, because the request finished in the
		/// constructor; Unity updates both while the download runs.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		/// <summary>
		/// Returns a new blank 200 by 200 texture on every call; the downloaded bytes are never
		/// decoded.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(200, 200); } }
		public AssetBundle assetBundle { get { return bundle ?? (bundle = error == null ? AssetBundle.Load(Path.GetFileName(url), text) : null); } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring(7));
				else if (!url.StartsWith("http")) error = "unsupported URL";
				else if (Application.internetReachability == NetworkReachability.NotReachable || redirectTo == null) error = "Cannot resolve destination host";
				else
				{
					string target = redirectTo.TrimEnd('/') + new Uri(url).PathAndQuery;
					var response = form == null ? client.GetAsync(target).Result : client.PostAsync(target, new FormUrlEncodedContent(form.fields)).Result;
					if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync().Result;
					else error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
		}

		/// <summary>
		/// Ignores the bytes and threeD: every clip is 30 s long and named after the URL's file.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD) { return new AudioClip { name = Path.GetFileNameWithoutExtension(url), length = 30f }; }
		public void Dispose() { }
	}
}
