// Stand-in for the Facebook SDK example scenes' menu base (Facebook.Unity.Example.MenuBase): each frame's OnGUI
// draws the menu's own controls (GetGui) through the engine's IMGUI, then the last result that HandleResult got.
using UnityEngine;

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		protected string LastResponse = "";

		protected abstract void GetGui();

		protected void OnGUI()
		{
			GetGui();
			if (LastResponse != "") GUILayout.Label(LastResponse);
		}

		protected void LabelAndTextField(string label, ref string text)
		{
			GUILayout.Label(label);
			text = GUILayout.TextField(text);
		}

		protected bool Button(string label) { return GUILayout.Button(label); }

		protected void HandleResult(IResult result)
		{
			if (result == null) LastResponse = "Null Response";
			else if (!string.IsNullOrEmpty(result.Error)) LastResponse = "Error Response: " + result.Error;
			else if (result.Cancelled) LastResponse = "Cancelled Response";
			else LastResponse = "Success Response";
		}
	}
}
