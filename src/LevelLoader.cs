/*
 * Loading screen that waits half a second, then loads the scene named in Globals.NextLevelName
 * asynchronously. Meanwhile it shows a random hint, a percentage, and a light whose intensity
 * follows the progress. The name is cleared once the load starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public UILabel ProgressLabel;

    public string[] HintTexts;
    public UILabel Hint;

    public GameObject FntCache;

    public Light LoadingLight;

    private AsyncOperation _loadOperation = null;
    private LocalPlayer _local;
    private float _loadStart = 0f;

    void Awake()
    {
        _local = LocalPlayer.Instance();

        if (LoadingLight)
        {
            LoadingLight.intensity = 0f;
        }

        // On low quality with tall screens the resolution drops to 720 lines and keeps the aspect
        // ratio. Example: 1920x1080 becomes 1280x720.
        if (_local.GameQuality == Quality.eLow && Screen.height >= 1080)
        {
            float ratio = (float)Screen.width / Screen.height;
            Screen.SetResolution(Mathf.RoundToInt(720 * ratio), 720, true);
        }

        _loadStart = Time.time + 0.5f;

        if (_local.LoadAdOnLevelLoad == true)
        {
            _local.LoadAdOnLevelLoad = false;
        }
    }

    void Start()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        if (_loadStart == 0)
        {
            _loadOperation = SceneManager.LoadSceneAsync(Globals.NextLevelName);
            Globals.NextLevelName = null;
        }

        Hint.text = HintTexts[UnityEngine.Random.Range(0, HintTexts.Length)];
    }

    void Update()
    {
        if (_loadOperation != null)
        {
            // Progress runs from 0 to 1; example: 0.45 shows "Loading... 45%".
            ProgressLabel.text = "Loading... " + Mathf.RoundToInt(_loadOperation.progress * 100f).ToString() + "%";

            if (LoadingLight)
            {
                LoadingLight.intensity = _loadOperation.progress;
            }
        }
        else
        {
            ProgressLabel.text = "Loading... 0%";
        }

        if (_loadStart > 0f && _loadStart < Time.time)
        {
            _loadOperation = SceneManager.LoadSceneAsync(Globals.NextLevelName);
            Globals.NextLevelName = null;
            // Zeroed so the load starts only once.
            _loadStart = 0f;
        }

    }

    void OnDestroy()
    {
    }
}
