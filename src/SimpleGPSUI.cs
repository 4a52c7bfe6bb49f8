/*
 * Show fades the panel in from transparent and registers its widgets with UIHelper. The first
 * choice after that fades it out and unregisters them, and a depot or fuel choice then asks the
 * game manager to navigate.
 */
using UnityEngine;

/// <summary>
/// The GPS menu: navigate to the garbage depot or to the nearest fuel station.
/// </summary>
public class SimpleGPSUI : MonoBehaviour
{
    /// <summary>
    /// Hide sets this, so taps made during the fade-out do nothing until the next Show.
    /// </summary>
    bool _done = false;

    public void OnDepot()
    {
        if (_done)
            return;
        Hide();
        (GameManager.Instance() as GTSGameManager).OnNavigateToDepot();
    }

    public void OnFuel()
    {
        if (_done)
            return;
        Hide();
        (GameManager.Instance() as GTSGameManager).OnNavigateToFuel();
    }

    public void OnCancel()
    {
        if (_done)
            return;
        Hide();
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

    public void Show()
    {
        _done = false;
        gameObject.SetActive(true);
        var ta = GetComponent<TweenAlpha>();
        // This drops the deactivation that Hide attached, which would otherwise run when this
        // fade-in finishes.
        ta.onFinished.Clear();
        ta.value = 0;
        ta.PlayForward();
        UIHelper.Instance.AddAll(transform, true);
    }
}
