/*
 * Keeps a single persistent instance that plays a clip from one of two team arrays through the
 * camera controller, either at once or after a delay. Calls made before any instance exists are
 * ignored without error.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GlobalAudio : MonoBehaviour
{
	[NonSerialized]
	private static GlobalAudio s_instance;

	public AudioClip[] team1;

	public AudioClip[] team2;

	public GlobalAudio()
	{
	}

	public static void play(int index, int team)
	{
		if (!GlobalAudio.s_instance)
		{
			return;
		}
		GlobalAudio.s_instance.m_play(index, team);
	}

	public static void play(int index, int team, float delay)
	{
		if (!GlobalAudio.s_instance)
		{
			return;
		}
		GlobalAudio.s_instance.StartCoroutine(GlobalAudio.s_instance.m_play(index, team, delay));
	}

	public virtual void Awake()
	{
		// A second copy destroys its own object, so the first instance and its clip arrays stay in
		// use across scene loads.
		if (GlobalAudio.s_instance)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		GlobalAudio.s_instance = this;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	private void m_play(int index, int team)
	{
		// Team 0 reads team1 and team 1 reads team2, while any other team plays nothing; index
		// must lie within the chosen array.
		if (team == 0)
		{
			if (this.team1[index])
			{
				CameraControllerScript.theInstance.playAudio(this.team1[index]);
				return;
			}
		}
		else if (team == 1 && this.team2[index])
		{
			CameraControllerScript.theInstance.playAudio(this.team2[index]);
		}
	}

	private IEnumerator m_play(int index, int team, float delay)
	{
		yield return new WaitForSeconds(delay);
		this.m_play(index, team);
	}

	public virtual void Main()
	{
	}
}
