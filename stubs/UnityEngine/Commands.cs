// Stand-in for mouse, keyboard and display: reads typed commands and sends pointer events, keys and text to the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Commands
	{
		private const string Usage = "usage: click NAME | drag NAME X Y Z | key KEY | type NAME TEXT | pick NAME N | wait SECONDS | screen | quit";
		private const int IgnoreRaycastLayer = 2;
		// Drag: the object under the point is the nearest one with an enabled collider within this distance.
		private const float DropRadius = 1f;

		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			while ((line = Next(input)) != null)
			{
				bool go = Execute(line, output);
				output.Flush();
				if (!go)
					break;
			}
		}

		// On real time the frames go on while the next line is awaited, as Unity's do while the player
		// thinks, so that what the other games send is taken in as it comes.
		static string Next(TextReader input)
		{
			System.Threading.Tasks.Task<string> next = System.Threading.Tasks.Task.Run(input.ReadLine);
			while (Runner.realTime && !next.IsCompleted)
				Runner.Frame();
			return next.Result;
		}

		// Returns false on quit.
		public static bool Execute(string line, TextWriter output)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				return true;
			int space = line.IndexOf(' ');
			string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			string result;
			switch (verb)
			{
				case "quit":
					output.WriteLine("quit");
					return false;
				case "screen":
					Screen(output);
					return true;
				case "wait":
					if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0f)
					{
						output.WriteLine("usage: wait SECONDS");
						return true;
					}
					Runner.Wait(seconds);
					output.WriteLine("waited " + rest + " s");
					return true;
				case "click":
					result = rest.Length == 0 ? "usage: click NAME" : Click(Unquote(rest));
					break;
				case "drag":
					result = Drag(rest);
					break;
				case "key":
					result = Key(rest);
					break;
				case "type":
					result = Type(rest);
					break;
				case "pick":
					result = Pick(rest);
					break;
				default:
					output.WriteLine(Usage);
					return true;
			}
			output.WriteLine(result);
			try
			{
				if (!result.StartsWith("usage:"))
					Runner.Frame();
			}
			finally
			{
				Input.ReleaseAll();
			}
			return true;
		}

		private static string Click(string name)
		{
			GameObject hit = Find(name, Reaches(TakesClicks), true);
			if (hit == null)
				return Missing(name);
			PointerEventData data = Pointer(hit, hit.transform.position);
			Send<IPointerDownHandler>(hit, h => h.OnPointerDown(data));
			Send<IPointerUpHandler>(hit, h => h.OnPointerUp(data));
			Send<IPointerClickHandler>(hit, h => h.OnPointerClick(data));
			return "clicked " + name;
		}

		// The press lands on the object itself; the pointer then moves to the point and is released there.
		private static string Drag(string rest)
		{
			string[] words = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float[] xyz = new float[3];
			if (words.Length < 4 || Enumerable.Range(0, 3).Any(i => !float.TryParse(words[words.Length - 3 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[i])))
				return "usage: drag NAME X Y Z";
			string name = Unquote(string.Join(" ", words.Take(words.Length - 3)));
			GameObject hit = Find(name, Reaches(c => c is IBeginDragHandler || c is IDragHandler || c is IEndDragHandler), true);
			if (hit == null)
				return Missing(name);
			Vector3 point = new Vector3(xyz[0], xyz[1], xyz[2]);
			PointerEventData data = Pointer(hit, hit.transform.position);
			Send<IBeginDragHandler>(hit, h => h.OnBeginDrag(data));
			GameObject over = ObjectAt(point, hit);
			data.pointerCurrentRaycast = new RaycastResult { gameObject = over, worldPosition = point };
			Send<IDragHandler>(hit, h => h.OnDrag(data));
			Send<IEndDragHandler>(hit, h => h.OnEndDrag(data));
			return "dragged " + name + " to " + string.Join(" ", words.Skip(words.Length - 3)) + " over " + (over != null ? over.name : "nothing");
		}

		private static string Key(string rest)
		{
			if (rest.Length == 0)
				return "usage: key KEY";
			if (char.IsDigit(rest[0]) || !Enum.TryParse(rest, true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key))
				return "unknown key " + rest;
			Input.Press(key);
			return "pressed " + key;
		}

		private static string Type(string rest)
		{
			if (!SplitName(rest, n => Find(n, HasInputField, false) != null, out string name, out string text))
				return "usage: type NAME TEXT";
			GameObject found = Find(name, HasInputField, false);
			if (found == null)
				return "no input field " + name;
			found.GetComponent<TMP_InputField>().text = Unquote(text);
			return "typed " + Unquote(text) + " into " + name;
		}

		private static string Pick(string rest)
		{
			int cut = rest.LastIndexOf(' ');
			if (cut < 0 || !int.TryParse(rest.Substring(cut + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) || index < 0)
				return "usage: pick NAME N";
			string name = Unquote(rest.Substring(0, cut).Trim());
			GameObject found = Find(name, g => g.GetComponent<TMP_Dropdown>() != null, false);
			if (found == null)
				return "no dropdown " + name;
			if (index >= found.GetComponent<TMP_Dropdown>().options.Count)
				return "no entry " + index + " in " + name;
			found.GetComponent<TMP_Dropdown>().value = index;
			return "picked " + index + " in " + name;
		}

		private static void Screen(TextWriter output)
		{
			List<GameObject> live = Live();
			var inputs = new List<string>();
			foreach (GameObject go in live)
			{
				foreach (Component c in go.GetComponents<Component>())
				{
					if (!Enabled(c))
						continue;
					if (c is TMP_Text label && !string.IsNullOrEmpty(label.text))
						output.WriteLine(Path(go) + ": " + label.text);
					else if (c is TMP_InputField field)
						inputs.Add(go.name + " = \"" + field.text + "\"");
					else if (c is TMP_Dropdown dropdown)
						inputs.Add(go.name + " = " + dropdown.value + " (" + string.Join(" | ", dropdown.options) + ")");
				}
			}
			if (inputs.Count > 0)
				output.WriteLine("inputs: " + string.Join(", ", inputs));
			// Names as click takes them: NAME#2 for the second object of a name.
			var clickable = new List<string>();
			var seen = new Dictionary<string, int>();
			foreach (GameObject go in live.Where(Reaches(TakesClicks)))
			{
				seen.TryGetValue(go.name, out int count);
				seen[go.name] = ++count;
				if (go.GetComponents<Component>().Any(c => Enabled(c) && TakesClicks(c)))
					clickable.Add(count > 1 ? go.name + "#" + count : go.name);
			}
			output.WriteLine("clickable: " + string.Join(", ", clickable));
		}

		// Active scene objects in creation order.
		private static List<GameObject> Live()
		{
			return Runner.SceneObjects.Where(g => g != null && g.activeInHierarchy).ToList();
		}

		private static bool Enabled(Component c)
		{
			return !(c is Behaviour b) || b.enabled;
		}

		private static bool TakesClicks(Component c)
		{
			if (c is Selectable s && !s.interactable)
				return false;
			return c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler || c is IBeginDragHandler;
		}

		// A raycast can land on it: not on the Ignore Raycast layer, and not only disabled colliders.
		private static bool Hittable(GameObject go)
		{
			if (go.layer == IgnoreRaycastLayer)
				return false;
			Collider[] colliders = go.GetComponents<Collider>();
			return colliders.Length == 0 || colliders.Any(c => c.enabled);
		}

		// The first object from go up its parents with an enabled component that passes takes.
		private static GameObject HandlerIn(GameObject go, Func<Component, bool> takes)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (t.gameObject.GetComponents<Component>().Any(c => Enabled(c) && takes(c)))
					return t.gameObject;
			}
			return null;
		}

		private static string Missing(string name)
		{
			return Find(name, g => true, true) != null ? name + " does not take pointer events now" : "no object " + name;
		}

		private static bool HasInputField(GameObject go)
		{
			return go.GetComponent<TMP_InputField>() != null;
		}

		// A pointer can land on the object and its parent chain handles the event.
		private static Func<GameObject, bool> Reaches(Func<Component, bool> takes)
		{
			return g => Hittable(g) && HandlerIn(g, takes) != null;
		}

		// NAME or NAME#N among the objects that fit: by object name first, then (byLabel) by the text of
		// a label on the object.
		private static GameObject Find(string name, Func<GameObject, bool> fits, bool byLabel)
		{
			int nth = 1;
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n) && n > 0)
			{
				nth = n;
				name = name.Substring(0, hash);
			}
			List<GameObject> live = Live();
			List<GameObject> found = live.Where(g => g.name == name && fits(g)).ToList();
			if (found.Count == 0 && byLabel)
			{
				found = live.Where(g => fits(g) && g.GetComponents<TMP_Text>().Any(t => Enabled(t) && t.text != null
					&& string.Equals(t.text.Trim(), name, StringComparison.OrdinalIgnoreCase))).ToList();
			}
			return nth <= found.Count ? found[nth - 1] : null;
		}

		// As Unity's ExecuteEvents bubbles: every enabled T on the first object up the chain that has one.
		private static void Send<T>(GameObject hit, Action<T> call) where T : class
		{
			for (Transform t = hit.transform; t != null; t = t.parent)
			{
				List<T> handlers = t.gameObject.GetComponents<Component>().Where(Enabled).OfType<T>().ToList();
				if (handlers.Count == 0)
					continue;
				foreach (T handler in handlers)
				{
					try
					{
						call(handler);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				return;
			}
		}

		private static PointerEventData Pointer(GameObject hit, Vector3 at)
		{
			return new PointerEventData
			{
				button = PointerEventData.InputButton.Left,
				pointerCurrentRaycast = new RaycastResult { gameObject = hit, worldPosition = at }
			};
		}

		// No physics: the nearest object with an enabled collider, outside the dragged hierarchy.
		private static GameObject ObjectAt(Vector3 point, GameObject dragged)
		{
			GameObject best = null;
			float bestDistance = DropRadius;
			foreach (GameObject go in Live())
			{
				if (!Hittable(go) || !go.GetComponents<Collider>().Any(c => c.enabled) || go.transform.IsChildOf(dragged.transform))
					continue;
				float distance = Vector3.Distance(go.transform.position, point);
				if (distance <= bestDistance)
				{
					best = go;
					bestDistance = distance;
				}
			}
			return best;
		}

		private static string Path(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.gameObject.name + "/" + path;
			return path;
		}

		// "quoted name" rest, or the longest leading words that make a known name, else the first word.
		private static bool SplitName(string rest, Func<string, bool> known, out string name, out string text)
		{
			name = text = null;
			if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
			{
				int close = rest.IndexOf('"', 1);
				name = rest.Substring(1, close - 1);
				text = rest.Substring(close + 1).Trim();
				return true;
			}
			string[] words = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 1)
				return false;
			int take = Enumerable.Range(1, words.Length).Reverse().FirstOrDefault(k => known(string.Join(" ", words.Take(k))));
			take = Math.Max(take, 1);
			name = string.Join(" ", words.Take(take));
			text = string.Join(" ", words.Skip(take));
			return true;
		}

		private static string Unquote(string s)
		{
			return s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
		}
	}
}
