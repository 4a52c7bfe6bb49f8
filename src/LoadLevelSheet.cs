/*
 * A menu sheet that starts the level. When it begins to fade in, it fades the menu music out over
 * one second and silences the depot sound. Once the fade-in completes, it loads the "Levelloader"
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelSheet : MenuSheet
{
    public TweenVolume MenuVolume;
    public DepotConfigurator DepConf;

    public override void OnFadeInCompleted()
    {
        // The base call runs first, so the sheet is marked visible before the scene load starts.
        base.OnFadeInCompleted();
        SceneManager.LoadScene("Levelloader");
    }

    public override void OnFadeInStarted()
    {
        base.OnFadeInStarted();
        MenuVolume.duration = 1.0f;
        MenuVolume.PlayReverse();
        DepConf.SetSoundVolume(0.0f);
    }
}
