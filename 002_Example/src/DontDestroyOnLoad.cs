using UnityEngine;

// Marks its object to be kept across scene loads.
public class DontDestroyOnLoad : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
