/// <summary>
/// Called with the clicked control; Button.Draw passes itself.
/// </summary>
public delegate void ButtonAction(GUIControl c);
