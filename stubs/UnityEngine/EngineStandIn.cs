// Stand-in for the Unity engine (UnityEngine), not Unity itself: the frame loop, prefabs and their copies,
// Resources, PlayerPrefs, Time, Screen and Random, with only the members that the game's scripts and player/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The stand-in's own entry, not Unity's: player/ and the tests register prefabs and run frames through it.
	public static class EngineStandIn
	{
		internal static readonly List<GameObject> Scene = new List<GameObject>();
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		private static bool buildingPrefab;

		internal static bool AddToScene(GameObject gameObject)
		{
			if (!buildingPrefab)
			{
				Scene.Add(gameObject);
			}
			return !buildingPrefab;
		}

		// What build() makes stays out of the scene, as a prefab that Resources.Load answers for the path.
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			buildingPrefab = true;
			try
			{
				prefabs[path] = build();
			}
			finally
			{
				buildingPrefab = false;
			}
		}

		internal static GameObject GetPrefab(string path)
		{
			GameObject prefab;
			prefabs.TryGetValue(path, out prefab);
			return prefab;
		}

		// Empties the scene, the prefabs and the tweens, for a new start in the same process.
		public static void Reset()
		{
			Scene.Clear();
			prefabs.Clear();
			DG.Tweening.DOTween.tweens.Clear();
		}

		// Each frame: Start on behaviours that have not started, Update on the enabled ones of active objects, then the tweens.
		public static void RunFrames(int count, float deltaTime)
		{
			for (int i = 0; i < count; i++)
			{
				Time.deltaTime = deltaTime;
				MonoBehaviour[] behaviours = Scene.SelectMany(item => item.components).OfType<MonoBehaviour>().ToArray();
				foreach (MonoBehaviour behaviour in behaviours.Where(item => !item.started && IsActiveAndEnabled(item)))
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
				foreach (MonoBehaviour behaviour in behaviours.Where(item => item.started && IsActiveAndEnabled(item)))
				{
					behaviour.Call("Update");
				}
				DG.Tweening.DOTween.Update(deltaTime);
			}
		}

		internal static bool IsActiveAndEnabled(Behaviour behaviour)
		{
			return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		// A copy of the object and its children. Serialized fields (public or [SerializeField]) are copied, other
		// fields keep their initial values; then Awake.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CloneHierarchy(original, null, copies);
			foreach (KeyValuePair<Object, Object> pair in copies.Where(item => item.Key is Component && !(item.Key is Transform)).ToList())
			{
				for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (type.Assembly == typeof(Component).Assembly || field.IsPublic || field.IsDefined(typeof(SerializeField)))
						{
							field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), copies));
						}
					}
				}
			}
			copies.Values.OfType<MonoBehaviour>().ToList().ForEach(item => item.Call("Awake"));
			return copy;
		}

		// A list is copied with its items, as a serialized value is; an object of the copied hierarchy is its copy.
		private static object CopyValue(object value, Dictionary<Object, Object> copies)
		{
			Object mapped;
			if (value is IList && !(value is Array))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, copies));
				}
				return list;
			}
			return value is Object && copies.TryGetValue((Object)value, out mapped) ? mapped : value;
		}

		private static GameObject CloneHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.localRotation = original.transform.localRotation;
			foreach (Component component in original.components.Where(item => !(item is Transform)))
			{
				Component componentCopy = (Component)Activator.CreateInstance(component.GetType());
				componentCopy.gameObject = copy;
				copy.components.Add(componentCopy);
				copies[component] = componentCopy;
			}
			original.transform.children.ForEach(item => CloneHierarchy(item.gameObject, copy.transform, copies));
			return copy;
		}
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	// Prefabs registered by player/, or files under Resources/ beside the program: .png as a Sprite, .wav as an AudioClip.
	public static class Resources
	{
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			Object asset = EngineStandIn.GetPrefab(path);
			if (asset == null && !assets.TryGetValue(path, out asset))
			{
				string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
				string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				if (file != null)
				{
					asset = Path.GetExtension(file) == ".wav" ? new AudioClip() : (Object)new Sprite();
					asset.name = Path.GetFileNameWithoutExtension(file);
				}
				assets[path] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}
	}

	// Ints kept in a small file; its folder is the stand-in's setting (PLAYERPREFS_DIR, or the user's local data folder).
	public static class PlayerPrefs
	{
		public static string Folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ArrowsPuzzle");

		private static string FilePath
		{
			get { return Path.Combine(Folder, "PlayerPrefs.txt"); }
		}

		private static string loadedFolder;
		private static Dictionary<string, int> values;

		// Read once for each folder; each change is written at once.
		private static Dictionary<string, int> Values
		{
			get
			{
				if (loadedFolder != Folder)
				{
					values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(item => item[0], item => int.Parse(item[1]))
						: new Dictionary<string, int>();
					loadedFolder = Folder;
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Folder);
			File.WriteAllLines(FilePath, values.Select(item => item.Key + "=" + item.Value));
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	// The player's screen.
	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			return random.Next(minInclusive, maxExclusive);
		}
	}
}
