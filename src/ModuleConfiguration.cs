/*
 * Holds this build's module configuration for the whole run. Persistent and ConnectToPhoton wait
 * until it exists and has loaded. It carries no settings beyond itself, so it counts as loaded
 * once it has started.
 */
using UnityEngine;

public class ModuleConfiguration : MonoBehaviour
{
	public static ModuleConfiguration details;

	[HideInInspector]
	public bool loaded = false;

	private void Awake()
	{
		details = this;
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		loaded = true;
		print("Module configuration loaded " + Time.time);
	}
}
