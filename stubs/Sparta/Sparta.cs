// Stand-in for the Sparta sign-in backend and the GameSparks.RT namespace (no real service).
using UnityEngine;

namespace Sparta
{
	public class LoginToBackend : MonoBehaviour
	{
		public string loggedInUser { get; private set; }

		// Accepts any credentials: records who signed in and logs it.
		public void Login(string username, string password)
		{
			loggedInUser = username;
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
