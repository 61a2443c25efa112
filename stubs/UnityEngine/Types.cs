// Stands in for the Unity engine: maths, time, input, application, resources, audio, physics
// components, rendering placeholders and saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public class AsyncOperation
	{
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return Engine.platform; } }
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static void Quit() { Engine.quitRequested = true; }
		/// <summary>
		/// Only logs the URL to the engine output, where Unity hands it to the platform to open.
		/// </summary>
		public static void OpenURL(string url) { Engine.Log("open url: " + url); }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Engine.operatingSystem; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object found;
			return Engine.resources.TryGetValue(path, out found) ? found : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			// Writes escaped key-value lines to a file only when one is set and otherwise does
			// nothing, where Unity saves to the platform's own store.
			if (Engine.prefsFile != null)
				File.WriteAllLines(Engine.prefsFile, values.Select(v => Uri.EscapeDataString(v.Key) + " " + Uri.EscapeDataString(v.Value)));
		}

		internal static void Load()
		{
			values.Clear();
			if (Engine.prefsFile == null || !File.Exists(Engine.prefsFile))
				return;
			foreach (string[] pair in File.ReadAllLines(Engine.prefsFile).Select(l => l.Split(' ')).Where(p => p.Length == 2))
				values[Uri.UnescapeDataString(pair[0])] = Uri.UnescapeDataString(pair[1]);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
			}
		}
	}

	/// <summary>A named placeholder clip: a name and a length in seconds.</summary>
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioRolloffMode rolloffMode;
		public float volume = 1f;
		public bool playOnAwake = true;
		public bool loop;
		public bool mute;
		double playingUntil;

		public bool isPlaying { get { return Engine.realTime < playingUntil; } }

		public void Play()
		{
			if (clip)
				PlayClip(clip, loop);
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot)
				PlayClip(oneShot, false);
		}

		void PlayClip(AudioClip played, bool looping)
		{
			playingUntil = looping ? double.MaxValue : Engine.realTime + played.length;
			if (!mute)
				Engine.Log("sound: " + played.name);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Collision
	{
		public readonly Collider collider;

		public Collision(Collider collider) { this.collider = collider; }

		public Transform transform { get { return collider.transform; } }
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;

		public Material(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];

		public Material material
		{
			// Returns the first stored material itself, or null when there are none, where Unity
			// gives back a copy made for this renderer.
			get { return materials.FirstOrDefault(); }
			set { materials = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Animation : Behaviour
	{
		public bool isPlaying = true;

		public void Stop() { isPlaying = false; }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
	}
}
