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

	public virtual void stopGeneralSoundsImmediate()
	{
		// TODO(issue 8): cut footsteps and similar sounds at once (on entering a vehicle).
	}
}
