using System;
using UnityEngine;

// The character's sounds: quick-comm voice lines, burning, footsteps.
[Serializable]
public class SoundEffectController : MonoBehaviour
{
	// Voice lines by speech id: speech2 for team 1, speech1 for the others.
	public AudioClip[] speech1;
	public AudioClip[] speech2;
	public AudioClip[] burningSounds;
	public AudioSource audioSource;

	public virtual void speak(int speechID, int teamID)
	{
		speak(speechID, teamID, audioSource);
	}

	public virtual void speak(int speechID, int teamID, AudioSource src)
	{
		src.PlayOneShot(teamID == 1 ? speech2[speechID] : speech1[speechID]);
	}

	// Footsteps and the like play on the body's source.
	public virtual void stopGeneralSoundsImmediate()
	{
		audioSource.Stop();
	}
}
