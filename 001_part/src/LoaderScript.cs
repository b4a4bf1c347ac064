/*
 * Drives startup loading for the client. Start picks a random mirror, and a coroutine downloads
 * two shared asset bundles, retrying on the next mirrors. In a local build or the editor it then
 * loads the client scene directly. Otherwise it downloads the versioned client bundle and loads
 * the scene. OnGUI draws a loading image and a progress bar weighted from four progress fields,
 * and once the total reaches 1 it fades out and destroys the object.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class LoaderScript : MonoBehaviour
{
	/// <summary>
	/// Copied from version in Start and set to 0 on the local path.
	/// </summary>
	static public int s_version;
	
	public int version;
	public bool isRCR;
	public Texture2D progressbar;
	public Texture2D progressFrame;
	public Texture2D loadingScreen;
	private string[] mirrors;

	private float startTime = -1;
	/// <summary>
	/// Zero means the fade has not started; otherwise it holds the time of the first frame with
	/// full progress.
	/// </summary>
	private float fadingTime;

	private float loadingProgress;
	private float loadingSharedAssetProgress1;
	private float loadingSharedAssetProgress2;
	private float loadingSceneProgress;
	private bool isLoadingSharedAsset = true;

	public virtual void  Awake() 
	{
		// Keeps the loader alive through the scene load so the bar can finish and fade over the
		// new scene.
		DontDestroyOnLoad(gameObject);
	}

	public virtual void  Start()
	{
		s_version = version;
		mirrors = BuildTargetController.theInstance.downloadPaths;
		var baseURL = mirrors[UnityEngine.Random.Range(0, mirrors.Length)];
		StartCoroutine(startDownload(baseURL, DynamicAssetController.platformPath + "gameclient_" + version + ".unity3d"));
	}

	public virtual void  OnGUI()
	{
		// The weights add up to 1; with both shared bundles done, loadingProgress at 0.5 and the
		// scene not started, the bar shows 0.15+0.15+0.3 = 0.6.
		var progress = loadingSharedAssetProgress1 * .15f + loadingSharedAssetProgress2 * .15f + loadingProgress * .6f + loadingSceneProgress * .1f;
		
		if (progress >= 1) {
			if (fadingTime == 0) fadingTime = Time.time;
			
			// Alpha falls linearly over half a second, e.g. 0.25 seconds after the fade starts it
			// is 0.5.
			var alpha = 1 - Mathf.Min(1, (Time.time - fadingTime) / .5f);
			
			var color = GUI.color;
			color.a = alpha;
			GUI.color = color;
			
			if (GUI.color.a <= 0) {
				// Stops further OnGUI calls and removes the object 5 seconds later.
				enabled = false;
				Destroy(gameObject, 5);
			}
		}
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingScreen, ScaleMode.ScaleAndCrop);
		
		// Averages the height ratio against 1280 and 720 and scales it by 1.2; at a height of 720
		// this is (0.5625+1)/2*1.2 = 0.9375.
		var coeff = (Screen.height / 1280f + Screen.height / 720f) / 2f * 1.2f;
		var frameWidth = (int)(progressFrame.width * coeff * 1.25f);
		var frameHeight = (int)(progressFrame.height * coeff * 1.25f);
		
		// Draw Progress Frame
		var progressFrameRect = new Rect(Screen.width * .5f - frameWidth / 2, Screen.height * .45f - frameHeight/2, frameWidth, frameHeight);
		GUI.DrawTexture(progressFrameRect, progressFrame);
		
		// Prepare Inner ProgressBar by clipping on left upper corner
		GUI.BeginGroup(new Rect(progressFrameRect.x, progressFrameRect.y, progressFrameRect.width * progress, progressFrameRect.height));
		// The bar is drawn at full frame size, but the enclosing group is only progress times the
		// frame width, so it is clipped to the filled fraction.
		GUI.DrawTexture (new Rect(0, 0, progressFrameRect.width, progressFrameRect.height), progressbar, ScaleMode.StretchToFill);
		GUI.EndGroup();
	}

	// Each try after a failed one goes to the next mirror in the list.
	private string nextMirror(string baseURL)
	{
		// An unknown URL gives index -1, which maps to the first mirror; the last mirror wraps
		// around to the first.
		return mirrors[(Array.IndexOf(mirrors, baseURL) + 1) % mirrors.Length];
	}

	public virtual IEnumerator startDownload(string baseURL, string url)
	{
		// The cache has to be ready before LoadFromCacheOrDownload and IsVersionCached are used.
		while (!Caching.ready)
			yield return 0;

		yield return new WaitForSeconds(0.5f);

		startTime = Time.time;

		WWW www = null;
		var platform = "";
		// Names the platform folder on the mirror; an unsupported platform logs an error and
		// leaves the folder name empty.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) platform = "win";
		else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) platform = "mac";
		else if (Application.platform == RuntimePlatform.LinuxPlayer) platform = "lin";
		else if (Application.platform == RuntimePlatform.WebGLPlayer) platform = "webgl";
		else if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) platform = "webplayer";
		else if (Application.platform == RuntimePlatform.MetroPlayerX64 || Application.platform == RuntimePlatform.MetroPlayerX86) platform = "wsa";
		else Debug.LogError("Unsupported Platform: " + Application.platform);

		var platformURL = baseURL + "platform/" + platform + "/";
		
		// Load SharedAsset1
		AssetBundle assetBundle = null;
		UnityEngine.Object[] assets = null;
		var attempt = 0;
		// Up to three attempts, each failure moving to the next mirror; after three failures
		// loading still goes on and this bundle's progress is set to 1.
		while(attempt < 3)
		{
			www = UnityEngine.WWW.LoadFromCacheOrDownload(platformURL + "sharedassets_2.unity3d", 0);
			www.threadPriority = ThreadPriority.High; // Set preload priority max
			while (!www.isDone) {
				loadingSharedAssetProgress1 = www.progress;
				yield return 0;
			}
			
			if (string.IsNullOrEmpty(www.error)) {
				assetBundle = www.assetBundle;
				
				if (assetBundle != null) {
					assets = assetBundle.LoadAllAssets();
					Debug.Log("Shared Asset loaded successfully: " + assets.Length);
					break;
				}
			}
			attempt++;
			baseURL = nextMirror(baseURL);
			platformURL = baseURL + "platform/" + platform + "/";
		}
		
		loadingSharedAssetProgress1 = 1;
		
		// Load SharedAsset2
		attempt = 0;
		while(attempt < 3)
		{
			www = UnityEngine.WWW.LoadFromCacheOrDownload(platformURL + "arena_sharedassets_2.unity3d", 6);
			www.threadPriority = ThreadPriority.High; // Set preload priority max
			while (!www.isDone) {
				loadingSharedAssetProgress2 = www.progress;
				yield return 0;
			}
			
			if (string.IsNullOrEmpty(www.error)) {
				assetBundle = www.assetBundle;
				
				if (assetBundle != null) {
					assets = assetBundle.LoadAllAssets();
					Debug.Log("Arena Shared Asset loaded successfully: " + assets.Length);
					break;
				}
			}
			attempt++;
			baseURL = nextMirror(baseURL);
			platformURL = baseURL + "platform/" + platform + "/";
		}
		
		loadingSharedAssetProgress2 = 1;
		isLoadingSharedAsset = false;

		
		AsyncOperation async = null;

		// Only for local game client
		if (BuildTargetController.theInstance.localGameClient || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			// On this path scene progress is set to 1 up front and the scene load is reported
			// through loadingProgress, which carries the largest weight.
			loadingSceneProgress = 1;
			
			version = 0;
			s_version = 0;
			
			async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(BuildTargetController.theInstance.clientSceneName);
			
			if (async == null)
			{
				LogMgr.LogError("Please include GameClient scene in the Build Settings!");
				yield break;
			}
			
			while(!async.isDone)
			{
				loadingProgress = async.progress;
				yield return 0;
			}
			
			loadingProgress = 1;
			yield break;
		}
		
		// Checks the cache for the client bundle at version 0, the same version used to load it
		// below.
		var isCached = Caching.IsVersionCached(baseURL + url, 0);

		if (isCached)
		{
			www = UnityEngine.WWW.LoadFromCacheOrDownload(baseURL + url, 0);
			www.threadPriority = ThreadPriority.High; // Set preload priority max
			while (!www.isDone) {
				loadingProgress = www.progress;
				yield return 0;
			}
			
			if (!string.IsNullOrEmpty(www.error))
				LogMgr.LogError("Failed to load Client!");

			// Waits 2 more seconds after a cached load before the scene is loaded.
			yield return new WaitForSeconds(2);
		}
		else
		{
			var downloadStart = Time.time;
			
			attempt = 0;
			while(attempt < 3)
			{
				www = UnityEngine.WWW.LoadFromCacheOrDownload(baseURL + url, 0);
				
				www.threadPriority = UnityEngine.ThreadPriority.High;
				
				while (!www.isDone)
				{
					loadingProgress = www.progress;
					
					// While real progress is under 5%, shows an estimate that grows by 0.1 per
					// second since downloadStart, capped at 0.9; e.g. 3 seconds in at 1% real
					// progress it shows 0.31.
					if (loadingProgress < .05f)
					{
						loadingProgress = loadingProgress + .1f * (Time.time - downloadStart);
						
						if (loadingProgress > 0.9f) loadingProgress = 0.9f;
					}
					else loadingProgress = Mathf.Max(loadingProgress, www.progress);
					
					yield return 0;
				}
				
				// A failed download switches mirrors; the relative url stays the same, so the next
				// attempt requests the same file from the new base.
				if (string.IsNullOrEmpty(www.error)) break;
				
				attempt++;
				baseURL = nextMirror(baseURL);
			}
		}

		loadingProgress = 1;

		// The scene is loaded by name; a null operation logs an error and ends the coroutine.
		async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(BuildTargetController.theInstance.clientSceneName);
		if (async == null)
		{
			LogMgr.LogError("Failed to load Client!");
			yield break;
		}
		while(!async.isDone)
		{
			loadingSceneProgress = async.progress;
			yield return 0;
		}
		
		loadingSceneProgress = 1;
	}
}
