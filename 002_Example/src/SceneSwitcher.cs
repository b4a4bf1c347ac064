/*
 * F5 switches between build scenes 0 and 1; from any other scene it loads 0.
 */
using UnityEngine;

public class SceneSwitcher : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.F5))
		{
			if (Application.loadedLevel == 0)
			{
				Application.LoadLevel(1);
			}
			else
			{
				Application.LoadLevel(0);
			}
		}
	}
}
