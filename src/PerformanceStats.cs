using UnityEngine;

/// <summary>
/// Frames per second, shown on StatsLabel twice a second while ShowStats is set.
/// </summary>
public class PerformanceStats : MonoBehaviour
{
    public bool ShowStats = false;
    public UILabel StatsLabel;

    private int _frames;
    private float _time;

    void Update()
    {
        if (!ShowStats)
            return;

        _frames++;
        _time += Time.deltaTime;
        if (_time >= 0.5f)
        {
            StatsLabel.text = "FPS " + Mathf.RoundToInt(_frames / _time);
            _frames = 0;
            _time = 0;
        }
    }
}
