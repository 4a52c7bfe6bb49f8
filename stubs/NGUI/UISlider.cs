// Stand-in for NGUI's UISlider (library not available here).

/// <summary>
/// A progress bar the player drags; the host sets its value.
/// </summary>
public class UISlider : UIProgressBar
{
}
