using UnityEngine;
using static SSTools;

/// <summary>
/// Car wash dialog: pay the ad value, view an ad for a free wash, or cancel.
/// </summary>
public class CarwashUI : MonoBehaviour
{
    public UILabel PayLbl;
    public UILabel AdLbl;
    bool _done = false;

    Callback _onPayCallback;
    Callback _onAdsCallback;
    Callback _onCancelCallback;

    /// <summary>
    /// Each button acts only once per Show; _done blocks repeated taps while the fade-out plays.
    /// </summary>
    public void OnPayWash()
    {
        if (_done)
            return;
        if (_onPayCallback != null)
            _onPayCallback();
        Hide();
    }

    public void OnAdWash()
    {
        if (_done)
            return;
        if (_onAdsCallback != null)
            _onAdsCallback();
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
        UIHelper.Instance.RemoveAll(transform);
        _done = true;
    }

    public void Show(int adValue, bool ads, Callback payCallback, Callback adsCallback, Callback cancelCallback)
    {
        _done = false;
        _onPayCallback = payCallback;
        _onAdsCallback = adsCallback;
        _onCancelCallback = cancelCallback;

        gameObject.SetActive(true);
        PayLbl.text = "Pay $" + adValue;
        AdLbl.text = ads ? "View ad to wash your truck for free!" : "Free wash not available!";
        var up = AdLbl.GetComponentInParent<UIButton>();
        // The ad button is disabled when no ad is offered, so OnAdWash cannot be reached by a tap.
        up.isEnabled = ads;
        var ta = GetComponent<TweenAlpha>();
        ta.onFinished.Clear();
        ta.value = 0;
        ta.PlayForward();
        UIHelper.Instance.AddAll(transform, true);
    }
}
