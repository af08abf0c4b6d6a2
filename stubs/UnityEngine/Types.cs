// Stand-in for Unity (UnityEngine): the values, components and services that the scripts in src/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity = new();
	}

	public record struct Color(float r, float g, float b, float a = 1);

	public class HideInInspector : Attribute { }

	public class SpriteRenderer : Component
	{
		public int sortingOrder;
	}

	public class Animator : Component
	{
		readonly Dictionary<string, bool> bools = new();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	// Playing leaves a line in the log: what a player would hear.
	public class AudioSource : Component
	{
		public void Play() => Debug.Log("sound: " + gameObject.name);
	}

	// An orthographic camera on a fixed screen of pixelWidth by pixelHeight.
	public class Camera : Component
	{
		public const int pixelWidth = 800, pixelHeight = 600;
		public Color backgroundColor;
		public float orthographicSize = 5;

		public static Camera main => Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2 * orthographicSize / pixelHeight;
			var eye = transform.position;
			return new(eye.x + (position.x - pixelWidth / 2f) * unit, eye.y + (position.y - pixelHeight / 2f) * unit, eye.z + position.z);
		}
	}

	// The host moves the pointer.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;
	}

	public static class Random
	{
		static readonly System.Random random = new();

		// Leaves out max.
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static event Action quitting;
		public static void Quit() => quitting?.Invoke();
	}

	// Keeps its strings in a file beside the program, so they last from one run to the next.
	public static class PlayerPrefs
	{
		static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		public static string GetString(string key) => Load().GetValueOrDefault(key, "");

		public static void SetString(string key, string value)
		{
			var prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
		}

		static Dictionary<string, string> Load() =>
			File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new();
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log(message.ToString());
		public static void LogError(object message) => Engine.Log("error: " + message);
	}
}

namespace UnityEngine.SceneManagement
{
	// dealer.cs imports this namespace and uses none of it.
	public static class SceneManager { }
}
