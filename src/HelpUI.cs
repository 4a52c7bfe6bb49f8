/*
 * A dialog that offers help either for a price or for watching an ad. Show stores the three
 * callbacks, fills the labels, enables the ad button only when ads are available, and fades the
 * panel in from zero alpha. The _done flag lets only the first button press act until the next
 * Show. Hide fades the panel out, deactivates it when the fade finishes, and removes its UIHelper
 * registration.
 */
using UnityEngine;
using static SSTools;

public class HelpUI:MonoBehaviour
{
    public UILabel PayLbl;
    public UILabel AdLbl;
    bool _done=false;

    Callback _onBuyCallback;
    Callback _onAdsCallback;
    Callback _onCancelCallback;
    
    public void OnBuyMoney()
    {
        if (_done)
            return;
        if (_onBuyCallback != null)
            _onBuyCallback();
        // Runs after the callback, so the callback acts while the dialog is still marked open.
        Hide();

    }
    
    public void OnBuyAds()
    {
        if (_done)
            return;
        if (_onAdsCallback!=null)
            _onAdsCallback();
        Hide(); 
    }

    void Hide()
    {
        var ta = GetComponent<TweenAlpha>();
        // The handler stays registered on the tween until Show clears it, so it must not survive
        // into the next fade-in.
        ta.SetOnFinished(()=>
        {
            gameObject.SetActive(false);
        });
        ta.PlayReverse();        
        UIHelper.Instance.RemoveAll(transform);
        _done = true;
    }

    public void OnBuyCancel()
    {
        if (_done)
            return;
        // Unlike the buy and ad paths, cancel hides first, so _done is already true when the
        // callback runs.
        Hide();
        if (_onCancelCallback!=null)
            _onCancelCallback();
    }

    public void Show(int adValue,bool ads, Callback buyMoneyCallback, Callback buyAdsCallback, Callback cancelCallback)
    {
        _done = false;
        _onBuyCallback = buyMoneyCallback;
        _onAdsCallback = buyAdsCallback;
        _onCancelCallback = cancelCallback;

        gameObject.SetActive(true);
        AdLbl.text = ads ? "View ad to receive free help!" : "Free help not available!";
        PayLbl.text = "Pay $" + adValue;
        var adButton =AdLbl.GetComponentInParent<UIButton>();
        adButton.isEnabled = ads;
        var ta = GetComponent<TweenAlpha>();
        // Clears the deactivate handler that Hide added; otherwise finishing this fade-in would
        // switch the dialog off again.
        ta.onFinished.Clear();
        ta.value = 0;
        ta.PlayForward();
        UIHelper.Instance.AddAll(transform, true);
    }
}
