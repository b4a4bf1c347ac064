using UnityEngine;

public class ClientScript : MonoBehaviour
{
	public static ClientScript theInstance;
	public static int userID;
	public static string playerName;
	public static MatchStats matchStats;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public virtual void resetMatchStats()
	{
		matchStats = new MatchStats();
	}
}
