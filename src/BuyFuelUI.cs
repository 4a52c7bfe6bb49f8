using UnityEngine;
using static SSTools;

/// <summary>
/// Fuel dialog: offers the fuel that fills the tank at the fuel price, or, after an ad, the fuel
/// the ad value buys. Amounts go to the callbacks in thousandths of a litre, as /buyfuel/ reads
/// them.
/// </summary>
public class BuyFuelUI : MonoBehaviour
{
    public UILabel AmountLbl;
    public UILabel PayLbl;
    public UILabel AdLbl;
    bool _done = false;

    int _amount;
    int _adAmount;
    CallbackArg _onBuyCallback;
    CallbackArg _onAdsCallback;
    Callback _onCancelCallback;

    /// <summary>
    /// Each button acts only once per Show; _done blocks repeated taps while the fade-out plays.
    /// </summary>
    public void OnBuyFuel()
    {
        if (_done)
            return;
        if (_onBuyCallback != null)
            _onBuyCallback(_amount);
        Hide();
    }

    public void OnAdFuel()
    {
        if (_done)
            return;
        if (_onAdsCallback != null)
            _onAdsCallback(_adAmount);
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
    /// The price is worked out as the server does: fuel price times litres, cut to whole dollars.
    /// The ad gives as much as the ad value buys, never more than fills the tank; its button is
    /// enabled only when an ad is ready.
    /// </summary>
    public void Show(float tankCapacity, float currentFuel, float fuelPrice, int adValue, bool ads, CallbackArg buyCallback, CallbackArg adsCallback, Callback cancelCallback)
    {
        _done = false;
        _onBuyCallback = buyCallback;
        _onAdsCallback = adsCallback;
        _onCancelCallback = cancelCallback;

        _amount = Mathf.RoundToInt((tankCapacity - currentFuel) * 1000);
        if (_amount < 0)
            _amount = 0;
        int price = (int)(fuelPrice * _amount / 1000.0);
        _adAmount = _amount;
        if (fuelPrice > 0 && adValue / fuelPrice * 1000 < _amount)
            _adAmount = Mathf.FloorToInt(adValue / fuelPrice * 1000);

        gameObject.SetActive(true);
        AmountLbl.text = "Fill up " + (_amount / 1000.0f).ToString("0.#") + " litres";
        PayLbl.text = "Pay $" + price;
        AdLbl.text = ads ? "View ad to receive " + (_adAmount / 1000.0f).ToString("0.#") + " litres!" : "Free fuel not available!";
        var adButton = AdLbl.GetComponentInParent<UIButton>();
        adButton.isEnabled = ads;
        var ta = GetComponent<TweenAlpha>();
        ta.onFinished.Clear();
        ta.value = 0;
        ta.PlayForward();
        UIHelper.Instance.AddAll(transform, true);
    }
}
