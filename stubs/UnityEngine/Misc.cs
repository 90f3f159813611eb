// Stand-in for UnityEngine's Debug, Application, PlayerPrefs, Animator, rendering, camera and audio components.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => LogError(exception);
	}

	public static class Application
	{
		public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		public static bool isEditor => false;
		public static bool isPlaying => true;
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}

	// A parameter store. Animation events stand in for the clips: see AddEvent.
	public class Animator : Behaviour
	{
		[Serializable]
		class AnimationEvent
		{
			public string parameter, method;
			public float delay;
		}

		List<AnimationEvent> events = new List<AnimationEvent>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		// After SetBool/SetTrigger of parameter, delay seconds later, calls method on every component of
		// this GameObject that has it; parameter null: once, when the animator starts.
		public void AddEvent(string parameter, string method, float delay) =>
			events.Add(new AnimationEvent { parameter = parameter, method = method, delay = delay });

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
			Fire(name);
		}

		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

		public void SetTrigger(string name)
		{
			Fire(name);
		}

		void Start() => Fire(null);

		void Fire(string parameter)
		{
			foreach (AnimationEvent e in events)
			{
				if (e.parameter != parameter)
					continue;
				string method = e.method;
				Runner.Schedule(e.delay, () =>
				{
					if (this)
						gameObject.SendMessage(method);
				});
			}
		}
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
		public bool enabled { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Texture : Object { }

	public class Material : Object
	{
		Texture placeholder;

		// Every texture slot reads as one blank placeholder named after the material.
		public Texture GetTexture(string name) => placeholder ??= new Texture { name = this.name };
	}

	public sealed class MaterialPropertyBlock
	{
		public void SetColor(string name, Color value) { }
	}

	public sealed class Camera : Behaviour
	{
		// No projection: every screen point gives the ray along the camera's forward.
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
	}

	public sealed class Canvas : Behaviour { }

	public sealed class AudioSource : Behaviour
	{
		public void Play() { }
	}
}
