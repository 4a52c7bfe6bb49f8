/*
 * Popup that offers paid fund packs, a rewarded ad, or cancel, and reports each choice through a
 * callback given to Show. Show resets state, labels the ad and IAP buttons, and fades the popup
 * in. Any choice calls Hide, which fades the popup out, deactivates the object at the end, and
 * sets _done so further presses are ignored until the next Show.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class AddFundsUI : MonoBehaviour
{
    public GameObject[] BuyFundsBtn;
    public UILabel AdsLbl;

    private int _adValue;
    private bool _done;
    private SSTools.CallbackArg _onBuyCallback;
    private SSTools.Callback _onAdsCallback;
    private SSTools.Callback _onCancelCallback;

    private void Hide()
    {
        TweenAlpha tween = GetComponent<TweenAlpha>();

        tween.SetOnFinished(() =>
        {
            gameObject.SetActive(false);
        });

        tween.PlayReverse();

        _done = true;
    }

    public void OnBuyCancel()
    {
        if (_done)
        {
            return;
        }

        Hide();

        // Cancel hides the popup before calling back, whereas buy and ad call back first.
        if (_onCancelCallback != null)
        {
            _onCancelCallback.Invoke();
        }
    }

    public void BuyFunds()
    {
        if (_done)
        {
            return;
        }

        if (_onBuyCallback != null)
        {
            // The pressed button's name is passed on; Show uses that same name to look up the
            // button's IAP product.
            _onBuyCallback.Invoke(UIButton.current.name);
        }

        Hide();
    }

    public void BuyAds()
    {
        if (_done)
        {
            return;
        }

        if (_onAdsCallback != null)
        {
            _onAdsCallback.Invoke();
        }

        Hide();
    }

    public void Show(int adValue, bool ads, SSTools.CallbackArg buyFundsCallback, SSTools.Callback buyAdsCallback, SSTools.Callback cancelCallback)
    {
        _done = false;

        _adValue = adValue;

        _onBuyCallback = buyFundsCallback;
        _onAdsCallback = buyAdsCallback;
        _onCancelCallback = cancelCallback;

        gameObject.SetActive(true);

        // The ad reward is offered, and its button enabled, only when the value is positive.
        if (ads && adValue > 0)
        {
            AdsLbl.text = "View ad to receive $" + adValue.ToString() + "!";
        }
        else
        {
            AdsLbl.text = "Sorry, free funds not available!";
        }

        UIButton b = AdsLbl.GetComponentInParent<UIButton>();

        b.isEnabled = ads && adValue > 0;

        foreach (GameObject go in BuyFundsBtn)
        {
            UILabel lbl = go.GetComponentInChildren<UILabel>();

            Product prod = IAPManager.Instance.GetProduct(go.name);

            if (prod == null)
            {
                continue;
            }

            string title = prod.metadata.localizedTitle;

            // Text from the first parenthesis onward is cut. Example: "500 Funds (Title)" becomes
            // "500 Funds ", while a '(' at index 0 is left in place.
            int paren = title.IndexOf('(');

            if (paren > 0)
            {
                title = title.Substring(0, paren);
            }

            // add real price from IAP
            if (Globals.BillerReady)
            {
                string price = prod.metadata.localizedPriceString;
                lbl.text = "Buy " + title + " (" + price + ")";
            }
            else
            {
                lbl.text = "Buy " + title + " (???)";
            }
        }

        TweenAlpha tween = GetComponent<TweenAlpha>();

        // Clearing onFinished removes Hide's deactivation handler, so the fade-in does not switch
        // the popup off.
        tween.onFinished.Clear();
        // The fade always starts from fully transparent, even if an earlier fade-out was cut
        // short.
        tween.value = 0;
        tween.PlayForward();
    }
}
