using UnityEngine;
using static SSTools;

/// <summary>
/// Toll gate and ferry dialog: pay the gate's price (the ad value times its PriceInAdValue), view
/// an ad to pass, or cancel.
/// </summary>
public class TollUI : MonoBehaviour
{
    public UILabel PayLbl;
    public UILabel AdLbl;
    bool _done = false;

    Callback _onBuyCallback;
    Callback _onAdsCallback;
    Callback _onCancelCallback;

    /// <summary>
    /// Each button acts only once per Show; _done blocks repeated taps while the fade-out plays.
    /// </summary>
    public void OnBuyToll()
    {
        if (_done)
            return;
        if (_onBuyCallback != null)
            _onBuyCallback();
        Hide();
    }

    public void OnAdToll()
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

    /// <summary>
    /// The price shown is cut to whole dollars, as the server reads the amount paid.
    /// </summary>
    public void Show(int adValue, IWTollGate gate, bool ads, Callback buyCallback, Callback adsCallback, Callback cancelCallback)
    {
        _done = false;
        _onBuyCallback = buyCallback;
        _onAdsCallback = adsCallback;
        _onCancelCallback = cancelCallback;

        int price = (int)(adValue * gate.PriceInAdValue);
        string what = gate.Ferry ? "ferry ticket" : "toll";

        gameObject.SetActive(true);
        PayLbl.text = "Pay $" + price + " " + what;
        AdLbl.text = ads ? "View ad to get a free " + what + "!" : "Free " + what + " not available!";
        var adButton = AdLbl.GetComponentInParent<UIButton>();
        // The ad button is disabled when no ad is offered, so OnAdToll cannot be reached by a tap.
        adButton.isEnabled = ads;
        var ta = GetComponent<TweenAlpha>();
        ta.onFinished.Clear();
        ta.value = 0;
        ta.PlayForward();
        UIHelper.Instance.AddAll(transform, true);
    }
}
