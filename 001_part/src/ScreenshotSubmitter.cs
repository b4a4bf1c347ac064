/// <summary>
/// Lets a player press Ctrl+Alt+P to open an on-screen text box, type a bug report and upload it
/// with a JPEG of the current frame. Update only opens the window. OnGUI draws the box and its
/// CANCEL and SUBMIT buttons on every GUI pass, and SUBMIT starts the Report coroutine through
/// DoSubmit. The submitting flag keeps the window from reopening while the frame is captured, and
/// it is cleared before the upload starts.
/// </summary>
[System.Serializable]
public class ScreenshotSubmitter : UnityEngine.MonoBehaviour
{
	public string screenshotURL;
	
	public string reportText;
	
	/// <summary>
	/// While true, OnGUI draws the report box and forces the game cursor visible on every pass.
	/// </summary>
	public bool reportWindowOpen;
	
	public bool submitting;
	
	public ScreenshotSubmitter()
	{
		this.screenshotURL = "https://api.studio.example/misc/bugsubmitter.php";
	}
	
	public virtual  void Start()
	{
		this.reportText = string.Empty;
		this.reportWindowOpen = false;
	}
	
	public virtual  void Update()
	{
		// Needs P pressed this frame while either Control key and either Alt key are held.
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.P) && (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftControl) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightControl)) && (UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftAlt) || UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightAlt))) {
			// Ignored while the window is already open or a capture is under way.
			if (!this.reportWindowOpen && !this.submitting) {
				this.reportWindowOpen = true;
			}
		}
	}
	
	public virtual  void OnGUI()
	{
		// A negative depth draws this GUI above GUI that uses higher depth values.
		UnityEngine.GUI.depth = -300;
		if (this.reportWindowOpen) {
			GameControllerScript.cursorVisible = true;
			// A 300x200 box centred on screen; at 1920x1080 its top-left corner is at (810, 440).
			UnityEngine.Rect boxRect = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 150, UnityEngine.Screen.height / 2 - 100, 300, 200);
			// Buttons sit just below the box: CANCEL at its left edge, then x is moved so that
			// SUBMIT ends at the box's right edge.
			UnityEngine.Rect buttonRect = new UnityEngine.Rect(boxRect.x, boxRect.yMax, 80, 30);
			UnityEngine.GUI.Box(boxRect, string.Empty);
			// The typed text is capped at 1500 characters.
			this.reportText = UnityEngine.GUI.TextArea(boxRect, this.reportText, 1500);
			if (UnityEngine.GUI.Button(buttonRect, "CANCEL")) {
				this.ClearSubmission();
			}
			buttonRect.x = boxRect.xMax - buttonRect.width;
			if (UnityEngine.GUI.Button(buttonRect, "SUBMIT")) {
				this.reportWindowOpen = false;
				this.DoSubmit();
			}
		}
	}
	
	public virtual  void DoSubmit()
	{
		this.StartCoroutine(this.Report());
	}
	
	public virtual  void ClearSubmission()
	{
		this.reportText = string.Empty;
		this.reportWindowOpen = false;
	}
	
	public virtual  System.Collections.IEnumerator Report()
	{
		this.submitting = true;
		// ReadPixels needs a fully rendered frame, so the capture waits for the end of the frame.
		yield return new UnityEngine.WaitForEndOfFrame();
		int screenWidth = UnityEngine.Screen.width;
		int screenHeight = UnityEngine.Screen.height;
		UnityEngine.Texture2D tex = new UnityEngine.Texture2D(screenWidth, screenHeight, UnityEngine.TextureFormat.RGB24, false);
		// Copies the whole screen from the active render target into the texture, starting at its
		// bottom-left corner.
		tex.ReadPixels(new UnityEngine.Rect(0, 0, screenWidth, screenHeight), 0, 0);
		tex.Apply();
		byte[] screenShot = tex.EncodeToJPG();
		// Only the JPEG bytes are kept, so the texture is destroyed at once.
		UnityEngine.Object.Destroy(tex);
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("gamerid", (ClientScript.userID + string.Empty));
		form.AddField("playerName", ClientScript.playerName);
		form.AddField("buginfo", this.reportText, System.Text.Encoding.UTF8);
		// Names the file from the user ID and the local time to the minute, for example
		// 42_<date>_1405.jpg.
		string filename = ClientScript.userID + "_" + System.DateTime.Now.ToString("MMddyy_HHmm") + ".jpg";
		LogMgr.Log("submitting screenshot: " + filename);
		form.AddBinaryData("image", screenShot, filename, "image/jpeg");
		// The state is reset before the request is sent, so a new report can be opened while this
		// upload is still running.
		this.reportText = string.Empty;
		this.reportWindowOpen = false;
		this.submitting = false;
		UnityEngine.WWW www = new UnityEngine.WWW(this.screenshotURL, form);
		float timeStamp = UnityEngine.Time.time;
		// Gives up after 30 seconds of game time and cancels the request; the response is then
		// never logged.
		while (!www.isDone) {
			yield return null;
			if (UnityEngine.Time.time - timeStamp > 30) {
				LogMgr.Log("something is wrong. bailing.");
				www.Dispose();
				yield break;
			}
		}
		// On an error the response text is not logged.
		if (!string.IsNullOrEmpty(www.error)) {
			LogMgr.Log("error uploading: " + www.error);
			yield break;
		}
		LogMgr.Log("submission details: " + www.text);
		yield break;
	}
	
	public virtual  void Main()
	{
	}

}
