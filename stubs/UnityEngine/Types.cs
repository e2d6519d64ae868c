// Stand-in for the Unity engine (UnityEngine): values, time, input, resources, sound and the other
// components that the game's scripts use. Not the engine itself; a plain replacement for this game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return Math.Min(x, x + width); } }
		public float xMax { get { return Math.Max(x, x + width); } }
		public float yMin { get { return Math.Min(y, y + height); } }
		public float yMax { get { return Math.Max(y, y + height); } }
		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

		// Without allowInverse a rect of negative size overlaps nothing.
		public bool Overlaps(Rect other, bool allowInverse)
		{
			if (!allowInverse && (width < 0 || height < 0 || other.width < 0 || other.height < 0)) return false;
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0 at start, so every run draws the same numbers, unlike Unity, which seeds
		/// differently each launch.
		/// </summary>
		static System.Random s_Random = new System.Random(0);
		public static void InitState(int seed) { s_Random = new System.Random(seed); }
		public static int Range(int min, int max) { return s_Random.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log", Convert.ToString(message, CultureInfo.InvariantCulture)); }
	}

	// Simulated time: a fixed step a frame, so a run repeats exactly.
	public static class Time
	{
		internal static double m_Time, m_Unscaled;
		public static float timeScale = 1f;
		public static float time { get { return (float)m_Time; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)m_Unscaled; } }

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			m_Unscaled += step;
			m_Time += deltaTime;
		}

		internal static void Reset()
		{
			m_Time = m_Unscaled = 0;
			deltaTime = unscaledDeltaTime = 0;
			timeScale = 1f;
		}
	}

	public static class Input
	{
		internal static bool mouseDown;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Any button other than 0 is never down here, unlike Unity, which reports the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values, unlike Unity, which reports the real device.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1080, height = 1920 }; } }
		public static float dpi { get { return 420f; } }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SpotDiff");
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// Only prints the URL; no browser is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("open", url); }
	}

	public static class WWW
	{
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public static class Resources
	{
		// A registered prefab, else a png, jpg or wav under Resources/ beside the program, else null.
		public static Object Load(string path)
		{
			if (Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".png")) return Texture.FromPng(name, File.ReadAllBytes(file + ".png"));
			if (File.Exists(file + ".jpg")) return Texture.FromJpg(name, File.ReadAllBytes(file + ".jpg"));
			if (File.Exists(file + ".wav")) return new AudioClip { name = name };
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		// Every scene object of the type, active or not.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			// Prefabs are left out, unlike Unity, which also returns loaded assets and prefabs.
			return Engine.objects.Where(go => !go.prefab).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// Frees nothing and returns nothing, unlike Unity, which returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class Texture : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		internal static Texture FromPng(string name, byte[] d)
		{
			return new Texture { name = name, width = Big(d, 16, 4), height = Big(d, 20, 4) };
		}

		// The size is read from the frame header (SOFn) of the file.
		internal static Texture FromJpg(string name, byte[] d)
		{
			for (int i = 2; i + 9 < d.Length; i += 2 + Big(d, i + 2, 2))
			{
				byte m = d[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					return new Texture { name = name, width = Big(d, i + 7, 2), height = Big(d, i + 5, 2) };
			}
			return null;
		}

		static int Big(byte[] d, int at, int n)
		{
			int v = 0;
			for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
			return v;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		public Texture mainTexture { get; set; }

		internal Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
		}

		public void SetFloat(string name, float value) { m_Properties[name] = value; }
		public void SetVector(string name, Vector4 value) { m_Properties[name] = value; }
	}

	public class AudioClip : Object { }

	// Prints the sounds that it starts and stops.
	public class AudioSource : Behaviour
	{
		float m_Volume = 1f;
		public float pitch = 1f;
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
		public bool loop;
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			if (isPlaying) Engine.Print("sound", "play " + clip.name + Volume(volume));
		}

		public void Stop()
		{
			if (isPlaying) Engine.Print("sound", "stop " + clip.name);
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) Engine.Print("error", "PlayOneShot was called with a null AudioClip.");
			else Engine.Print("sound", "play " + clip.name + Volume(volumeScale));
		}

		static string Volume(float v) { return v == 1f ? "" : " volume " + v.ToString("0.##", CultureInfo.InvariantCulture); }
	}

	public class AudioListener : Behaviour { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first active camera, unlike Unity, which looks for the camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return Resources.FindObjectsOfTypeAll<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy); } }
	}

	// No animation clips here: a trigger changes nothing.
	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
	}

	public class BoxCollider : Behaviour { }

	// Alive for a while after Play.
	public class ParticleSystem : Component
	{
		/// <summary>
		/// Every Play lasts one second of scaled time whatever the system's settings, unlike Unity,
		/// whose particles live as long as they are set to.
		/// </summary>
		const float Lifetime = 1f;
		double m_Until = -1;
		public void Play() { m_Until = Time.m_Time + Lifetime; }
		public void Stop() { m_Until = -1; }
		public bool IsAlive() { return Time.m_Time < m_Until; }
		/// <summary>
		/// The withChildren and restart arguments are ignored here, unlike Unity, where restart
		/// starts the simulation over.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart) { m_Until -= t; }
	}

	// The alpha that a Graphic's CrossFadeAlpha drives over time.
	public class CanvasRenderer : Component
	{
		float m_From = 1f, m_To = 1f, m_Duration;
		double m_Start;
		bool m_Unscaled;

		public void SetAlpha(float alpha) { m_From = m_To = alpha; m_Duration = 0f; }

		public float GetAlpha()
		{
			if (m_Duration <= 0f) return m_To;
			double now = m_Unscaled ? Time.m_Unscaled : Time.m_Time;
			return Mathf.Lerp(m_From, m_To, (float)((now - m_Start) / m_Duration));
		}

		internal void CrossFade(float alpha, float duration, bool ignoreTimeScale)
		{
			if (duration <= 0f || !gameObject.activeInHierarchy) { SetAlpha(alpha); return; }
			m_From = GetAlpha();
			m_To = alpha;
			m_Duration = duration;
			m_Unscaled = ignoreTimeScale;
			m_Start = ignoreTimeScale ? Time.m_Unscaled : Time.m_Time;
		}
	}

	public static class RectTransformUtility
	{
		// The screen point in the rect's local space; a screen-space canvas always meets the point.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Subtracts only the world position: the camera, rotation, scale and pivot are
			// ignored, unlike Unity.
			Vector3 p = rect.position;
			localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
			return true;
		}
	}
}
