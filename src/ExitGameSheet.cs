/*
 * Plays the menu volume tween in reverse from the current volume and mutes the depot sound as this
 * sheet starts fading in, then quits the application once the fade completes.
 */
using UnityEngine;

public class ExitGameSheet : MenuSheet
{
    public TweenVolume MenuVolume;
    public DepotConfigurator DepConf;

    public override void OnFadeInCompleted()
    {
        base.OnFadeInCompleted();
        Application.Quit();
    }

    public override void OnFadeInStarted()
    {
        base.OnFadeInStarted();
        MenuVolume.to = MenuVolume.audioSource.volume;
        MenuVolume.duration = 1.0f;
        MenuVolume.PlayReverse();
        DepConf.SetSoundVolume(0f);
    }
}
