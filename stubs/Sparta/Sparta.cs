// Stand-in for the Sparta sign-in backend and the GameSparks.RT namespace (no real service).
using UnityEngine;

namespace Sparta
{
	public class LoginToBackend : MonoBehaviour
	{
		// Accepts any credentials and logs who signed in.
		public void Login(string username, string password)
		{
			Debug.Log("Signed in to the stand-in backend as " + username);
		}
	}
}

namespace GameSparks.RT
{
	// GameState has `using GameSparks.RT;` but uses nothing from it; a namespace exists only with a type in it.
	internal static class NamespacePlaceholder
	{
	}
}
