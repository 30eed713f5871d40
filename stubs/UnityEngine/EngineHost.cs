// Stand-in for Unity's player loop: the frame (Start, Update, coroutines, OnGUI, end of frame), scene loading and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingScene;
		static bool building;
		internal static string sceneName = "";

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void LoadScene(string name) { pendingScene = name; }
		public static IEnumerable<GameObject> Roots { get { return all.Where(g => !g.isAsset && g.transform.parent == null).ToList(); } }
		public static void MakePrefab(GameObject go) { foreach (var g in Tree(go)) g.isAsset = true; }

		public static void Reset()
		{
			foreach (var g in all) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			all.Clear(); destroyQueue.Clear(); coroutines.Clear(); scenes.Clear();
			pendingScene = null; sceneName = ""; Time.time = 0; Time.frameCount = 0;
			Input.Reset(); PlayerPrefs.Reset(); GUILayout.Press(null); GUILayout.EndFrame(); GUI.Drawn.Clear(); GUI.skin = null; Animator.events.Clear(); AssetBundle.loadedFiles.Clear();
		}

		public static void Frame()
		{
			Input.BeginFrame();
			foreach (var c in Live()) if (!c.started && !c.destroyed) { c.started = true; Call(c, "Start"); }
			// Update and OnGUI are the only per-frame callbacks; LateUpdate and FixedUpdate, which
			// Unity also calls, never run.
			foreach (var c in Live()) if (c.started && !c.destroyed) Call(c, "Update");
			RunCoroutines(false);
			GUI.Drawn.Clear();
			GUILayout.BeginFrame();
			// OnGUI runs once per frame here, while Unity calls it several times per frame, once
			// for each GUI event such as layout and repaint.
			foreach (var c in Live()) if (c.started && !c.destroyed) Call(c, "OnGUI");
			GUILayout.EndFrame();
			RunCoroutines(true);
			foreach (var o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingScene != null) SwitchScene();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		static List<Component> Live()
		{
			return all.Where(g => !g.isAsset && g.activeInHierarchy).SelectMany(g => g.components.ToList())
				.Where(c => c.awoken && !c.destroyed && (!(c is Behaviour b) || b.enabled)).ToList();
		}

		static void SwitchScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (var g in Roots.Where(g => !g.keep)) DestroyNow(g);
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			sceneName = name;
			building = true;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { building = false; }
			foreach (var g in all.ToList()) if (!g.isAsset && !g.destroyed && g.activeInHierarchy) g.components.ToList().ForEach(Awake);
		}

		static void DestroyNow(Object o)
		{
			// Neither OnDisable nor OnDestroy is called on destroyed components, whereas Unity
			// calls both on components that were active.
			if (o.destroyed) return;
			if (o is Component c && !(o is Transform))
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				GameObject go = o as GameObject ?? ((Component)o).gameObject;
				foreach (var g in Tree(go).ToList())
				{
					g.destroyed = true;
					g.components.ForEach(x => x.destroyed = true);
					all.Remove(g);
				}
				go.transform.Detach();
			}
			coroutines.RemoveAll(co => co.owner.destroyed && (co.done = true));
		}

		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (var t in go.transform.children.ToList()) foreach (var g in Tree(t.gameObject)) yield return g;
		}
		internal static HashSet<GameObject> ActiveTree(GameObject go) { return Tree(go).Where(g => g.activeInHierarchy).ToHashSet(); }

		internal static void ActivationChanged(GameObject go, HashSet<GameObject> before)
		{
			if (building || go.isAsset) return;
			var after = ActiveTree(go);
			foreach (var g in after) if (!before.Contains(g))
				foreach (var c in g.components.ToList())
				{
					if (!c.awoken) Awake(c);
					else if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable");
				}
			foreach (var g in before) if (!after.Contains(g))
			{
				foreach (var c in g.components.ToList()) if (c.awoken) Call(c, "OnDisable");
				coroutines.RemoveAll(co => co.owner.gameObject == g && (co.done = true));
			}
		}

		internal static void Added(Component c)
		{
			if (!building && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Awake(c);
		}

		static void Awake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake");
			if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable");
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
			return methods[(type, name)] = m;
		}

		static bool Call(Component c, string name)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			// The return value is dropped, so a Start declared as IEnumerator never runs its body,
			// whereas Unity runs it as a coroutine.
			Invoke(m, c, null);
			return true;
		}

		internal static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Send(GameObject go, string methodName, bool requireReceiver)
		{
			bool received = false;
			foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) received |= Call(c, methodName);
			if (!received && requireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner) { coroutines.RemoveAll(co => co.owner == (object)owner && (co.done = true)); }

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
				if (!more)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
					continue;
				}
				if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = top.Current;
				co.waitFrame = Time.frameCount;
				if (co.wait is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done) continue;
				bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
					: endOfFrame ? false
					: co.wait is Coroutine inner ? inner.done
					: co.waitFrame == Time.frameCount ? false
					: !(co.wait is WaitForSeconds) || Time.time >= co.waitUntil;
				if (ready) Step(co);
			}
		}

		/// Instantiate: copies a GameObject tree; references into the original tree point to the copy's counterparts.
		internal static Object Clone(Object original)
		{
			if (!(original is GameObject) && !(original is Component)) return original.ShallowCopy();
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			if (!building && copy.activeInHierarchy)
				foreach (var g in ActiveTree(copy)) g.components.ToList().ForEach(Awake);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { activeSelfValue = src.activeSelfValue };
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(go);
				go.components.Add(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children)
			{
				var t = CopyTree(child.gameObject, map).transform;
				go.transform.children.Add(t);
				typeof(Transform).GetField("parentValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, go.transform);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Only localPosition and localScale carry over to the copy; Unity's Instantiate also
			// copies the transform's rotation.
			if (from is Transform ft) { ((Transform)to).localPosition = ft.localPosition; ((Transform)to).localScale = ft.localScale; return; }
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			// A field of any type is copied once it qualifies, so public fields Unity would not
			// serialize, such as dictionaries, still reach the clone. Dictionaries are copied
			// shallowly with nothing remapped, whereas Unity leaves such fields at the new
			// object's initial value.
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), false))
						f.SetValue(to, Map(f.GetValue(from), map));
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case UnityEventBase e: return e.CloneWith(x => Map(x, map));
				case Array a:
					var arr = (Array)a.Clone();
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Map(arr.GetValue(i), map), i);
					return arr;
				case IList list when v.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in list) copy.Add(Map(x, map));
					return copy;
				case IDictionary d: return Activator.CreateInstance(v.GetType(), d);
				default: return v;
			}
		}
	}
}
