using UnityEngine;

/// <summary>
/// Time of day and weather of the world. TimeOfDay runs from 0 (midnight) through 0.5 (noon) to 1
/// over DayLength seconds while enabled and not paused. When CanRain, rain starts and stops after
/// a random time between MinRainTime and MaxRainTime; each change, and each change of Outside
/// while it rains, calls RainCallback with object[] {raining, falls on the player}. Snow makes the
/// precipitation snow; Outside is false while the player is under a roof (effect 0 off).
/// </summary>
public class IWClimate : MonoBehaviour
{
    public float DayLength = 600;
    public bool CanRain = false;
    public float MinRainTime = 60;
    public float MaxRainTime = 300;
    public Light Sun;
    public GameObject RainEffect;
    public GameObject SnowEffect;

    public event SSTools.CallbackArg RainCallback;

    static IWClimate _instance;

    float _time = 0.5f;
    bool _paused = false;
    bool _rain = false;
    bool _snow = false;
    bool _outside = true;
    float _rainTimer;

    public static IWClimate Instance
    {
        get { return _instance; }
    }

    public float TimeOfDay
    {
        get { return _time; }
    }

    public bool Night
    {
        get { return _time < 0.25f || _time > 0.75f; }
    }

    public bool Snow
    {
        get { return _snow; }
    }

    public bool Outside
    {
        get { return _outside; }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// The game enables the climate once it has set the time: the lamps placed before read it again.
    /// </summary>
    void OnEnable()
    {
        if (IWManager.Instance)
        {
            foreach (IWStreetLight s in IWManager.Instance.GetComponentsInChildren<IWStreetLight>())
            {
                s.enabled = false;
                s.enabled = true;
            }
        }
    }

    void Start()
    {
        _rainTimer = Random.Range(MinRainTime, MaxRainTime);
    }

    void Update()
    {
        if (_paused)
            return;

        _time += Time.deltaTime / DayLength;
        _time -= Mathf.FloorToInt(_time);
        UpdateSun();

        if (CanRain)
        {
            _rainTimer -= Time.deltaTime;
            if (_rainTimer <= 0)
            {
                _rainTimer = Random.Range(MinRainTime, MaxRainTime);
                SetRain(!_rain);
            }
        }
    }

    public void SetTime(float time)
    {
        _time = time;
        UpdateSun();
    }

    public void SetState(bool snow, bool outside)
    {
        _snow = snow;
        _outside = outside;
        UpdateEffects();
    }

    public void Pause()
    {
        _paused = true;
    }

    public void Resume()
    {
        _paused = false;
    }

    /// <summary>
    /// Effect 0 is the precipitation over the player: off while under a roof.
    /// </summary>
    public void OnEffectChanged(int effect, bool enabled)
    {
        if (effect != 0 || _outside == enabled)
            return;
        _outside = enabled;
        UpdateEffects();
        if (_rain)
            RaiseRain();
    }

    public void SwitchRain()
    {
        SetRain(!_rain);
    }

    void SetRain(bool rain)
    {
        _rain = rain;
        UpdateEffects();
        RaiseRain();
    }

    void RaiseRain()
    {
        if (RainCallback != null)
            RainCallback(new object[] { _rain, _outside });
    }

    void UpdateEffects()
    {
        RainEffect.SetActive(_rain && !_snow && _outside);
        SnowEffect.SetActive(_rain && _snow && _outside);
    }

    /// <summary>
    /// The sun turns once a day, brightest at noon, and gives no light at night.
    /// </summary>
    void UpdateSun()
    {
        Sun.transform.rotation = Quaternion.Euler(_time * 360 - 90, 0, 0);
        Sun.intensity = Mathf.Clamp01(1 - Mathf.Abs(_time - 0.5f) * 4);
    }
}
