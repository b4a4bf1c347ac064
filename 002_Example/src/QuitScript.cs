/*
 * Quits the application when Escape is pressed.
 */
using UnityEngine;

public class QuitScript : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
