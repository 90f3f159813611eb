// Stand-in for UnityEngine's Input and KeyCode (headless: keys are pressed by the `key` command).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		// Commands: a pressed key reads as down during the next frame only.
		internal static void Press(KeyCode key) => down.Add(key);

		internal static void ReleaseAll() => down.Clear();
	}
}
