// Stand-in for Unity's UI: UnityEvent (with the inspector's persistent calls), Text, Image, Button, Slider, Toggle, and IMGUI.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

		/// A call as the inspector holds it: target's method, with arg, or the event's value when arg is null.
		public void AddPersistent(Object target, string method, object arg = null) { persistent.Add((target, method, arg)); }

		internal UnityEventBase CloneWith(Func<object, object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			copy.persistent = persistent.Select(p => ((Object)map(p.target), p.method, map(p.arg))).ToList();
			return copy;
		}

		protected void InvokePersistent(object value)
		{
			foreach (var p in persistent.ToList())
			{
				if (!p.target) continue;
				var m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.First(x => x.Name == p.method && x.GetParameters().Length <= 1);
				EngineHost.Invoke(m, p.target, m.GetParameters().Length == 0 ? null : new[] { p.arg ?? value });
			}
		}

		protected static void Safely(Action call)
		{
			try { call(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke()
		{
			InvokePersistent(null);
			foreach (var c in calls.ToList()) Safely(() => c());
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (var c in calls.ToList()) Safely(() => c(arg0));
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { public Color color { get; set; } = Color.white; }
	public class Text : Graphic { public string text { get; set; } = ""; }
	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		/// <summary>
		/// Does nothing here, while Unity resizes the RectTransform to the sprite's pixel size.
		/// </summary>
		public void SetNativeSize() { }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on = true;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float current;
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public float value
		{
			get { return current; }
			set
			{
				// Math.Clamp throws if minValue exceeds maxValue, where Unity's Slider does not
				// throw.
				float v = Math.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}

namespace UnityEngine
{
	public class RectOffset
	{
		public int top, bottom;
		public int vertical { get { return top + bottom; } }
	}
	public class GUIStyle
	{
		public float fixedHeight;
		public RectOffset margin = new RectOffset();
	}
	public class GUISkin : ScriptableObject { public GUIStyle button = new GUIStyle(); }

	/// IMGUI: what was drawn in the last frame is kept in Drawn for the host to show.
	public static class GUI
	{
		public static readonly List<string> Drawn = new List<string>();
		static GUISkin current;
		/// Unity's built-in skin until the game sets its own; null goes back to it.
		public static GUISkin skin { get { return current ?? (current = new GUISkin()); } set { current = value; } }
		public static void Label(Rect position, string text, GUIStyle style) { Drawn.Add(text); }
		public static void Box(Rect position, string text) { if (text != "") Drawn.Add(text); }
	}

	/// GUILayout.Button is true in the frame after the host presses that label.
	public static class GUILayout
	{
		static string pressed, current;
		public static void Press(string label) { pressed = label; }
		internal static void BeginFrame() { current = pressed; pressed = null; }
		internal static void EndFrame() { current = null; }
		/// <summary>
		/// Ignores its rectangle, whereas Unity lays out the following controls inside it.
		/// </summary>
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static bool Button(string text)
		{
			GUI.Drawn.Add("[" + text + "]");
			return current == text;
		}
	}
}
