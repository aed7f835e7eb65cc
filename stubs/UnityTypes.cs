// Stand-in for the Unity engine's value types, components and static services that the game's
// scripts use. Components only hold their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity;
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class HideInInspector : Attribute { }

	public class Sprite : Object { }
	public class Material : Object { }
	public class AudioClip : Object { }
	public class Animator : Behaviour { }
	public class ParticleSystemRenderer : Component { public Material material; }

	public class SpriteRenderer : Behaviour
	{
		public Color32 color;
		public Sprite sprite;
	}

	public class AudioSource : Behaviour
	{
		public bool mute, isPlaying;
		/// <summary>
		/// Plays nothing here, unlike Unity, and the stub never sets isPlaying.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	/// <summary>Touches are found as overlapping boxes around the object's position.</summary>
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal abstract Vector2 half { get; }

		internal bool Overlaps(Collider2D other)
		{
			Vector3 p = transform.position, q = other.transform.position;
			return Math.Abs(p.x - q.x) < half.x + other.half.x && Math.Abs(p.y - q.y) < half.y + other.half.y;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 half => new Vector2(radius, radius);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override Vector2 half => new Vector2(size.x / 2f, size.y / 2f);
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum KeyCode { Escape }

	/// <summary>The host sets the fields for each frame.</summary>
	public static class Input
	{
		public static bool mouseDown, mouseHeld, escapeDown;
		public static float mouseX;

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escapeDown; }
		public static float GetAxis(string axisName) { return axisName == "Mouse X" ? mouseX : 0f; }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// A fixed 1/60 s each frame, scaled by timeScale, where Unity measures the real frame
		/// time.
		/// </summary>
		public static float deltaTime => timeScale / 60f;
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) { random = new System.Random(seed); }
		public static int Range(int min, int max) { return min < max ? random.Next(min, max) : min; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs are kept in memory for the process only, while Unity saves them between runs.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key) { return prefs.TryGetValue(key, out var v) && v is int i ? i : 0; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key) { return prefs.TryGetValue(key, out var v) && v is string s ? s : ""; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only "Default" has a layer here. Unity also knows the project's other defined layers.
		/// </summary>
		public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : -1; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Engine.Quit(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text = ""; }

	public class Image : Behaviour
	{
		public Color32 color;
		public Sprite sprite;
	}

	public class Button : Behaviour { public bool interactable = true; }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name; }

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }
	}
}

// Holds no type that the scripts use; the class only makes the namespace exist.
namespace UnityEngine.Audio { class AudioNamespace { } }
