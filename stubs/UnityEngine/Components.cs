// Stand-in for Unity's built-in components: AudioSource, Animator, ParticleSystem, Camera, Collider, SpriteRenderer.
using System.Collections.Generic;

namespace UnityEngine
{
	/// No sound: time runs with Time.deltaTime while playing and playing stops at clip.length unless loop.
	public class AudioSource : Behaviour
	{
		bool paused;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { if (!paused) time = 0; paused = false; isPlaying = clip != null; }
		public void Pause() { paused = isPlaying; isPlaying = false; }
		public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
		public void Stop() { time = 0; paused = false; isPlaying = false; }

		void Update()
		{
			if (!isPlaying) return;
			time += Time.deltaTime;
			if (time < clip.length) return;
			if (loop) time -= clip.length; else Stop();
		}
	}

	/// Keeps parameters. An animation event that the host attaches to a trigger runs when the trigger is set.
	public class Animator : Behaviour
	{
		internal static readonly Dictionary<string, string> events = new Dictionary<string, string>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		public float speed { get; set; } = 1f;

		public static void AddEvent(string trigger, string method) { events[trigger] = method; }
		public void SetTrigger(string name)
		{
			if (events.TryGetValue(name, out var method)) EngineHost.Send(gameObject, method, false);
		}
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
		public void SetInteger(string name, int value) { ints[name] = value; }
	}

	/// Alive for its duration after it is enabled.
	public class ParticleSystem : Component
	{
		float enabledAt;
		public float duration = 1f;
		void OnEnable() { enabledAt = Time.time; }
		public bool IsAlive(bool withChildren) { return Time.time < enabledAt + duration; }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
	}

	/// A ray from the screen point straight into the scene (one pixel is one unit).
	public class Camera : Behaviour
	{
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 o = transform.position;
			return new Ray(new Vector3(o.x + position.x - Screen.width / 2f, o.y + position.y - Screen.height / 2f, o.z), new Vector3(0, 0, o.z > 0 ? -1 : 1));
		}
	}

	public class Collider : Component
	{
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
	}

	/// A sphere around its object.
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 oc = ray.origin - transform.position;
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - radius * radius, disc = b * b - c;
			if (disc < 0) return false;
			float t = -b - (float)System.Math.Sqrt(disc);
			if (t < 0 || t > maxDistance) return false;
			hitInfo.distance = t;
			hitInfo.point = ray.origin + ray.direction * t;
			return true;
		}
	}
}
