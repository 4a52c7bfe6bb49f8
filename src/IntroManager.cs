/*
 * Runs the intro scene. It starts IAP setup and Google Play Games sign-in, plays the title, and
 * moves to the loader scene once sign-in handling is complete and the intro or title sequence
 * allows it. A failed sign-in marks services complete at once, while a successful one starts
 * loading the cloud save instead. If the intro ends before services finish, the title fades in;
 * Update waits for completion and fades the title back out, and the second title finish allows
 * loading.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class IntroManager : MonoBehaviour
{
    public TweenAlpha TitleTween;
    protected LocalPlayer _local;
    protected bool _canLoadLevel;
    protected bool _waiting;

    public void Awake()
    {
        // Caps the frame rate at 30 and keeps the screen from dimming during the intro.
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void Start()
    {
        _local = LocalPlayer.Instance();

        if (!_local.SaveGameLoaded && !Globals.BillerReady)
        {
            IAPManager.Instance.Initialize(_local);
        }

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = Globals.Beta; // if set to true, you'll get debug output from Google play service.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) =>
        {
            _local.Services = success;
            Debug.Log("Authenticate " + success);

            if (success)
            {
                _local.LoadCloudSaveGame();

                Debug.Log("Authenticated: " + Social.localUser.authenticated + ", ID: " + Social.localUser.id + ", userName: " + Social.localUser.userName + ", State: " + Social.localUser.state.ToString());
            }
            else
            {
                _local.ServiceInitializeCompleted = true;
            }
        });
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (_local.ServiceInitializeCompleted && _canLoadLevel)
        {
            // Disabled so the scene load is requested only once.
            enabled = false;

            // The loader scene reads Globals.NextLevelName to know which scene to load.
            Globals.NextLevelName = "Menu";

            SceneManager.LoadScene("LevelLoader");
        }

        if (_waiting && _local.ServiceInitializeCompleted && !TitleTween.enabled)
        {
            TitleTween.PlayReverse();
        }
    }

    public void OnIntroFinished()
    {
        if (_local.ServiceInitializeCompleted)
        {
            _canLoadLevel = true;
        } else
        {
            TitleTween.PlayForward();
        }        
    }

    public void OnTitleFinished()
    {
        // The first finish, after the fade-in, starts waiting; the second finish, after the
        // fade-out, allows loading.
        if (!_waiting)
        {
            _waiting = true;
        }
        else
        {
            _waiting = false;
            _canLoadLevel = true;
        }
    }
}
