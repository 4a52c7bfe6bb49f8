using UnityEngine;
using static SSTools;

/// <summary>
/// Rating prompt: rate the game for a reward of five ad values, or decline.
/// </summary>
public class RateUI : MonoBehaviour
{
    public UILabel Description;
    bool _done = false;

    Callback _onOkCallback;
    Callback _onCancelCallback;

    /// <summary>
    /// Each button acts only once per Show; _done blocks repeated taps while the fade-out plays.
    /// </summary>
    public void OnOk()
    {
        if (_done)
            return;
        if (_onOkCallback != null)
            _onOkCallback();
        Hide();
    }

    public void OnCancel()
    {
        if (_done)
            return;
        Hide();
        if (_onCancelCallback != null)
            _onCancelCallback();
    }

    void Hide()
    {
        var ta = GetComponent<TweenAlpha>();
        ta.SetOnFinished(() =>
        {
            gameObject.SetActive(false);
        });
        ta.PlayReverse();
        _done = true;
    }

    /// <summary>
    /// The reward shown is the one /rate/ gives before the bonus: five ad values.
    /// </summary>
    public void Show(int adValue, Callback okCallback, Callback cancelCallback)
    {
        _done = false;
        _onOkCallback = okCallback;
        _onCancelCallback = cancelCallback;

        gameObject.SetActive(true);
        Description.text = "Do you like the game? Rate it and receive [FFFF00]$" + (5 * adValue) + "[-]!";
        var ta = GetComponent<TweenAlpha>();
        ta.onFinished.Clear();
        ta.value = 0;
        ta.PlayForward();
    }
}
