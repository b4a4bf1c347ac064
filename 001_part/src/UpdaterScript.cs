/*
 * Shows a full-screen loading image. After 3 seconds it opens the mac or windows download link for
 * the running player, and opens nothing on other platforms. After 3 more seconds it quits the
 * application.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UpdaterScript : MonoBehaviour
{
	public string macDownload;
	public string winDownload;
	public Texture2D loadingScreen;
	
	public virtual void  Awake()
	{
		// Keeps the image drawn if a scene change happens during the wait.
		DontDestroyOnLoad(gameObject);
	}
	
	public virtual void  Start()
	{
		StartCoroutine(download());
	}
	
	public virtual IEnumerator download()
	{
		yield return new WaitForSeconds(3);
		
		if (Application.platform == RuntimePlatform.OSXPlayer)
			Application.OpenURL(this.macDownload);
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
			Application.OpenURL(this.winDownload);

		yield return new WaitForSeconds(3);

		// Has no effect in the editor, where Unity ignores Application.Quit.
		Application.Quit();
	}
	
	public virtual void  OnGUI()
	{		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingScreen, ScaleMode.ScaleAndCrop);
	}
}
