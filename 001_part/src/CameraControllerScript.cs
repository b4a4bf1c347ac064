using UnityEngine;

public class CameraControllerScript : MonoBehaviour
{
	public static CameraControllerScript theInstance;
	public Camera mainCamera;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public virtual void playAudio(AudioClip clip)
	{
		((AudioSource)mainCamera.GetComponent(typeof(AudioSource))).PlayOneShot(clip);
	}
}
