// Stand-in for UnityEngine.SceneManagement.SceneManager and UnityEngine.Resources (scenes and prefabs registered by the start).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static int pending = -1;
		static readonly List<(int index, AsyncOperation op)> pendingAsync = new List<(int, AsyncOperation)>();

		public static int activeSceneIndex { get; private set; } = -1;

		// A scene loads at the start of the next frame (a background load held back does not count).
		internal static bool loading => pending >= 0 || pendingAsync.Exists(p => p.op.allowSceneActivation);

		public static void Register(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

		// Loads at the start of the next frame.
		public static void LoadScene(int sceneBuildIndex)
		{
			if (Check(sceneBuildIndex))
				pending = sceneBuildIndex;
		}

		public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			var op = new AsyncOperation();
			// An unregistered index returns an operation that is never queued in this stub;
			// Unity's LoadSceneAsync gives null for a scene it cannot find.
			if (Check(sceneBuildIndex))
				pendingAsync.Add((sceneBuildIndex, op));
			return op;
		}

		static int IndexOf(string name)
		{
			foreach (var pair in scenes)
				if (pair.Value.name == name)
					return pair.Key;
			Debug.LogError("No scene named " + name + " is registered.");
			return -1;
		}

		static bool Check(int index)
		{
			if (scenes.ContainsKey(index))
				return true;
			if (index != -1)
				Debug.LogError("Cannot load scene: build index " + index + " is not registered.");
			return false;
		}

		internal static void ProcessPending()
		{
			if (pending >= 0)
			{
				int index = pending;
				pending = -1;
				Load(index);
			}
			// One released background load finishes per frame, wholly at the start of that frame,
			// rather than over several frames as in Unity.
			var ready = pendingAsync.Find(p => p.op.allowSceneActivation);
			if (ready.op != null)
			{
				pendingAsync.Remove(ready);
				Load(ready.index);
				ready.op.isDone = true;
			}
		}

		static void Load(int index)
		{
			foreach (GameObject go in Runner.objects.ToArray())
				if (!go.destroyed && go.transform.m_Parent == null && !go.dontDestroy && !go.isAsset)
					Lifecycle.DestroyNow(go);
			activeSceneIndex = index;
			Photon.Pun.PhotonView.SceneLoading();
			Lifecycle.Guard(() => Runner.Defer(scenes[index].build));
		}

		internal static void ResetState()
		{
			pending = -1;
			pendingAsync.Clear();
			activeSceneIndex = -1;
		}
	}
}

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static void Register(string name, GameObject prefab)
		{
			Runner.MarkAsset(prefab);
			prefabs[name] = prefab;
		}

		public static Object Load(string path) => prefabs.TryGetValue(path, out GameObject go) ? go : null;

		public static T Load<T>(string path) where T : Object
		{
			GameObject go = (GameObject)Load(path);
			if (go == null)
				return null;
			return go as T ?? go.GetComponent<T>();
		}
	}
}
