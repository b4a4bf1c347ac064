/// <summary>
/// Three parameterless hooks for update, late-update and GUI-drawing work, called by whatever
/// drives the implementer.
/// </summary>
public interface IUpdateable  {
    void DoUpdate();
    void DoLateUpdate();
    void OnDrawGUI();
}
