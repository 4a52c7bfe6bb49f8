/// <summary>
/// The driving controls; the value indexes GTSGameManager.PlayerInput and ControlsSheet's toggles.
/// </summary>
public enum InputMode
{
    eSliders
}
