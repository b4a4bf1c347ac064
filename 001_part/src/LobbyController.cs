using System;
using UnityEngine;

/// <summary>
/// The lobby. Its object carries the lobby music. tabIndex picks the social panel's page: 1 friends,
/// 2 profile, 3 leaderboard, 4 mail, 5 clan.
/// </summary>
[Serializable]
public class LobbyController : MonoBehaviour
{
	public static LobbyController theInstance;

	// The platform the player logged in with.
	public static LoginMode loginMode;
	public LoginMode defaultLoginMode;

	public static int tabIndex;

	// The user's role; 4 and above are moderators and admins.
	public static int role;

	// The GUI scale.
	public static float scaleRatio = 1f;

	public static bool visible;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public static void setVisible(bool visible)
	{
		LobbyController.visible = visible;
	}

	/// <summary>
	/// Music plays at the music volume and every other sound at the sound volume, in percent;
	/// a switched off one is silent.
	/// </summary>
	public virtual void updateVolume()
	{
		AudioSource music = GetComponent<AudioSource>();
		music.volume = GameSettingsController.musicOn ? GameSettingsController.musicVolume / 100f : 0f;
		AudioListener.volume = GameSettingsController.audioOn ? GameSettingsController.audioVolume / 100f : 0f;
	}
}
