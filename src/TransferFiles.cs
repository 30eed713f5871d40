using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;

public static class TransferFiles {

	public static string dataText;
	public static AssetBundle bundle;
	public static AudioClip clip;

	public static bool isConnection {
		get { return isConnectionToInternet(); }
	}

	public static bool isConnectionToInternet () {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// Lists: the player's saved copy wins over the one shipped in StreamingAssets.
	public static string GetPathFile (string file) {
		string path = isExistFile(file);
		// An empty string from isExistFile means there is no saved copy. The fallback is then the
		// top of StreamingAssets, without the platform folder.
		if(path == string.Empty) {
			path = Path.Combine(Application.streamingAssetsPath, file);
		}
		return ToUrl(path);
	}

	// Bundles and previews: a downloaded copy wins, else "local" ships in StreamingAssets.
	public static string GetPathFile (string file, string location, bool isUrl) {
		string path = Path.Combine(PlatformFolder(Application.persistentDataPath), file);
		// For any other location, the path stays in persistentDataPath even when nothing has been
		// saved there.
		if(!File.Exists(path) && location == "local") {
			path = Path.Combine(PlatformFolder(Application.streamingAssetsPath), file);
		}
		return isUrl ? ToUrl(path) : path;
	}

	public static string isExistFile (string file) {
		string path = Path.Combine(Application.persistentDataPath, file);
		return File.Exists(path) ? path : string.Empty;
	}

	public static IEnumerator GetTextFile (string url) {
		using(WWW www = new WWW(url)) {
			yield return www;
			if(www.error != null) {
				Debug.LogError("WWW download had an error : " + www.error);
			}
			dataText = www.text;
		}
	}

	public static IEnumerator GetBundleFile (string url, Slider slider, string fileName = null) {
		if(bundle != null) {
			// The old bundle is freed first, because a bundle that is still loaded blocks loading
			// the same one again.
			bundle.Unload(false);
			bundle = null;
		}
		float start = slider != null ? slider.value : 0f;
		using(WWW www = new WWW(url)) {
			while(!www.isDone) {
				// progress runs from 0 to 1 and is added to the slider's starting value. For
				// example, a start of 2 at half done shows 2.5.
				if(slider != null) slider.value = start + www.progress;
				yield return null;
			}
			yield return www;
			if(slider != null) slider.value = start + www.progress;
			if(www.error != null) {
				throw new Exception("WWW download had an error : " + www.error);
			}
			if(fileName != null) {
				Save(fileName, www.bytes);
			}
			bundle = www.assetBundle;
		}
	}

	public static IEnumerator GetPreviewFile (string url, string fileName, bool save) {
		clip = null;
		using(WWW www = new WWW(url)) {
			yield return www;
			if(www.error != null) {
				throw new Exception("WWW download had an error : " + www.error);
			}
			if(save) {
				Save(fileName, www.bytes);
			}
			clip = www.GetAudioClip(false);
		}
	}

	static void Save (string fileName, byte[] bytes) {
		string folder = PlatformFolder(Application.persistentDataPath);
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, fileName), bytes);
	}

	static string PlatformFolder (string root) {
		return Path.Combine(root, Application.platform.ToString());
	}

	static string ToUrl (string path) {
		return path.Contains("://") ? path : "file://" + path;
	}
}
