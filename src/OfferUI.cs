/*
 * A popup asking the player to watch an ad for a reward. Show sets the text for the offer type,
 * stores the callbacks and fades the popup in with its TweenAlpha. OK and Cancel each run their
 * callback, then fade it out, and the object deactivates once that fade finishes.
 */
using UnityEngine;

public class OfferUI : MonoBehaviour
{
    public UILabel Description;

    private SSTools.CallbackArg _okCallback;
    private SSTools.Callback _cancelCallback;
    private EventDelegate _onFinishedDelegate;
    private int _type;

    private void Hide()
    {
        TweenAlpha ta = GetComponent<TweenAlpha>();
        // The delegate is created once and reused, so OnFinished can remove that same instance.
        if (_onFinishedDelegate == null)
        {
            _onFinishedDelegate = new EventDelegate(OnFinished);
        }
        ta.SetOnFinished(_onFinishedDelegate);
        ta.PlayReverse();
    }

    private void OnFinished()
    {
        TweenAlpha ta = GetComponent<TweenAlpha>();
        ta.RemoveOnFinished(_onFinishedDelegate);
        gameObject.SetActive(false);
    }

    public void OnOk()
    {
        if (_okCallback != null)
        {
            // The stored type is passed boxed as an object; the caller unboxes it as an int. The
            // callback runs before the fade-out starts.
            _okCallback(_type);
        }
        Hide();
    }

    public void OnCancel()
    {
        if (_cancelCallback != null)
        {
            _cancelCallback();
        }
        Hide();
    }

    public void Show(int type, int adValue, SSTools.CallbackArg okCallback, SSTools.Callback cancelCallback)
    {
        _type = type;

        // Any type other than 1, 2 or 3 leaves Description showing its previous text.
        if (type == 1)
        {
            Description.text = "View ad to receive [FFFF00]$" + adValue.ToString() + "[-] in game funds!";
        }
        else if (type == 2)
        {
            Description.text = "View ad to\nburn instantly [FF0000]1000KG[-] garbage!";
        }
        else if (type == 3)
        {
            Description.text = "View ad to get your vehicle cleaned!";
        }

        _okCallback = okCallback;
        _cancelCallback = cancelCallback;

        gameObject.SetActive(true);
        TweenAlpha ta = GetComponent<TweenAlpha>();
        // Clearing onFinished stops a hide still pending from the last close from deactivating the
        // popup that is being shown now.
        ta.onFinished.Clear();
        ta.value = 0f;
        ta.PlayForward();
    }


}
