/*
 * After the configured delay, stores the given username as the onlineName preference and logs in
 * to the backend with these credentials.
 */
using System.Collections;
using Sparta;
using UnityEngine;

public class DebugLogIn : MonoBehaviour {
	public LoginToBackend backend;
	public float delay;

	public string username;
	public string password;

	private IEnumerator Start() {
		yield return new WaitForSeconds(delay);
		PlayerPrefs.SetString("onlineName", username);
		backend.Login(username, password);
	}
}
