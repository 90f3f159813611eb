/*
 * Single persistent object that survives scene loads, exposed through the static data field, and
 * loads the "cards" asset bundle once the module configuration is ready. The bundle comes either
 * from a local build folder or from the web, where the manifest is downloaded first so the bundle
 * can be requested by its hash. A progress indicator is shown during loading, and
 * loadingCardBundles turns false when the routine ends. It also supplies a lazily computed random
 * seed.
 */
using System.Collections;
using System.IO;
using System.Threading;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Networking;

public class Persistent : MonoBehaviour 
{
	public const bool debugMode = false;

	#region Private Constants

	private const string loadingMessage = "Updating ...";
	public const int menuScene = 2;

	#endregion
	
	#region Public Fields
	
	public static Persistent data;
	public ActionQueue actionQueue;
	
	#endregion

	#region Private Fields

	private bool _loadLocally = false;
	
	#endregion


	#region MonoBehaviour CallBacks

	private void Awake()
	{
		// A second instance, for example from reloading the scene that holds it, is destroyed at
		// once so only the first survives.
		if(data)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		data = this;
		DontDestroyOnLoad(gameObject);

		// Load all needed asset bundles.
		StartCoroutine(DownloadAssetBundles());
	}

	#endregion


	#region Private Methods


	private IEnumerator DownloadAssetBundles()
	{
		// Wait until Module Config is loaded.
		while (!ModuleConfiguration.details) yield return null;
		while (!ModuleConfiguration.details.loaded) yield return null;
		
		print("Downloading asset bundles... " + Time.time);

		Builder progressIndicator = Instantiate(progressIndicatorPrefab);
		
		// Update Progress indicator.
		if (progressIndicator)
		{
			progressIndicator.transform.SetParent(progressIndicatorLocation, false);
			progressIndicator.transform.localPosition = Vector3.zero;
			progressIndicator.label.text = loadingMessage;
			progressIndicator.animator.SetBool("Toggle", true);
		}


		// -- Card Bundle --

		// Load From local.
		if (_loadLocally)
		{
			DirectoryInfo dir = new DirectoryInfo(Application.dataPath);
			// Goes two directories above the data folder to reach the folder holding AssetBundles.
			string projectPath = dir.Parent.Parent.FullName;
			
			const string streamingAssetPath = "AssetBundles/StandaloneWindows/";
			string bundlePath = Path.Combine(projectPath, streamingAssetPath) + bundleName;
			print("Loading asset bundle from path " + bundlePath);
			AssetBundleCreateRequest cardsRequest = AssetBundle.LoadFromFileAsync(bundlePath);
			yield return cardsRequest;
			content = cardsRequest.assetBundle;
		}

		
		// Load from web.
		else
		{
			string bundlePath = webRoot + platformBundlePath + bundleName;
			string manifestPath = webRoot + platformBundlePath + manifestName;
			
			// A CRC of 0 asks Unity not to check the downloaded data against a checksum.
			UnityWebRequest manifestRequest = UnityWebRequestAssetBundle.GetAssetBundle(manifestPath, 0);
			AssetBundle mBundle;
			using (manifestRequest)
			{
				yield return manifestRequest.SendWebRequest();
				mBundle = DownloadHandlerAssetBundle.GetContent(manifestRequest);
			}

			if (mBundle == null)
			{
				Debug.LogError("Could not download the bundle manifest from " + manifestPath);
			}
			else
			{
				AssetBundleManifest manifest = mBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
				// The hash of the cards bundle is read from the manifest so the download below can
				// use Unity's cache and refetch only when the bundle changes.
				Hash128 hashOfBundle = manifest.GetAssetBundleHash(bundleName);
				manifestRequest = UnityWebRequestAssetBundle.GetAssetBundle(bundlePath, hashOfBundle, 0);
				using (manifestRequest)
				{
					yield return manifestRequest.SendWebRequest();
					Debug.Log("Downloaded bundle with a status of " + manifestRequest.error);
					content = DownloadHandlerAssetBundle.GetContent(manifestRequest);
				}
				// Passing false unloads the manifest bundle but keeps objects already loaded from
				// it.
				mBundle.Unload(false);
			}
		}

		if (progressIndicator)
		{
			progressIndicator.animator.SetBool("Toggle", false);
		}

		// Toggle when all card bundles are loaded.
		loadingCardBundles = false;
	}
    
	#endregion


	#region Public Fields

	public RectTransform progressIndicatorLocation;
	public Builder progressIndicatorPrefab;

	[HideInInspector]
	public bool loadingCardBundles = true;

	private int _seed = 0;
	public int seed
	{
		get
		{
			// Zero means not yet computed; the seed mixes the current millisecond with the
			// thread's hash code and is then reused for every later read.
			if (_seed == 0)
				_seed = System.DateTime.Now.Millisecond + Thread.CurrentThread.GetHashCode();
			return _seed;
		}
	}

	public AssetBundle content;

	#endregion

	#region String Constants

	private const string webRoot = "https://www.bundle-host.example/game/";
	private const string bundleName = "cards";
	private const string platformBundlePath = "AssetBundles/StandaloneWindows/";
	private const string manifestName = "StandaloneWindows";
	#endregion

}
