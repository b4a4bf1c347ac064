using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public int priority;
}
