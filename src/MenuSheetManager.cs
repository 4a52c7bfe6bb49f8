/*
 * Switches menu sheets with an overlay tween. When a sheet is already active, ActivateSheet plays
 * the overlay in reverse. OnFadeOutCompleted then hides the old sheet, shows the new one, and
 * plays the overlay forward at the end of the frame. OnFadeInCompleted notifies the sheet and
 * retries any queued auto-activation. Only one transition runs at a time: while a finish handler
 * is attached to the current overlay, new requests are refused.
 */
using System.Collections;
using UnityEngine;


public class MenuSheetManager : MonoBehaviour
{
    /// <summary>
    /// Each of the two tween phases gets half the transition time; for example, the default 2
    /// seconds gives 1 second per phase.
    /// </summary>
    public float                DefaultTransitionTime = 2.0f;
    public TweenAlpha           Overlay;
    public TweenAlpha           BlackOverlay;
    public SSNotification       Notification;

    /// <summary>
    /// _active is set to the target at the start of a transition, so ActiveSheet already reports
    /// the new sheet while the fade runs.
    /// </summary>
    private MenuSheet           _active;
    private MenuSheet           _prev;
    /// <summary>
    /// The sheet queued by AutoActivateSheet when its request was refused; it is cleared once
    /// activated.
    /// </summary>
    private MenuSheet           _autoactivate;
    private TweenAlpha          _activeOverlay;
    private EventDelegate       _fadeInEventDelegate;
    private EventDelegate       _fadeOutEventDelegate;

    public MenuSheet ActiveSheet
    {
        get
        {
            return _active;
        }
    }

    private void Start()
    {
        Overlay.gameObject.SetActive(true);
        BlackOverlay.gameObject.SetActive(true);
        BlackOverlay.value = 1f;
        _activeOverlay = BlackOverlay;
        // The delegates are created once and reused, so RemoveOnFinished can detach the same
        // instances later.
        _fadeInEventDelegate = new EventDelegate(OnFadeInCompleted);
        _fadeOutEventDelegate = new EventDelegate(OnFadeOutCompleted);
    }
    
    private void Update()
    {

    }

    private void OnFadeOutCompleted()
    {
        if (_prev)
        {
            _prev.DeactivateSheet();
        }        
        if (_active)
        {
            _active.ActivateSheet();
            _active.OnFadeInStarted();
        }
        _activeOverlay.RemoveOnFinished(_fadeOutEventDelegate);
        _activeOverlay.SetOnFinished(_fadeInEventDelegate);
        StartCoroutine(StartFadeIn());
    }

    private IEnumerator StartFadeIn()
    {
        // PlayForward waits for the end of the frame in which the sheets were swapped.
        yield return new WaitForEndOfFrame();
        _activeOverlay.PlayForward();
    }

    private void OnFadeInCompleted()
    {
        // The black overlay is disabled after its fade; ActivateSheet turns it back on for the
        // next black transition.
        if (_activeOverlay == BlackOverlay)
        {
            BlackOverlay.gameObject.SetActive(false);
        }
        _activeOverlay.RemoveOnFinished(_fadeInEventDelegate);
        if (_active)
        {
            _active.OnFadeInCompleted();
            // The queued sheet is cleared only when ActivateSheet accepts it. That includes the
            // case where it is already active, because that also returns true.
            if (_autoactivate != null && ActivateSheet(_autoactivate))
            {
                _autoactivate = null;
            }
        }
    }

    public bool ActivateSheet(MenuSheet sheet, bool blackTransition = false, float transitionTime = 0f)
    {
        // Asking for the sheet that is already active succeeds at once, with no transition.
        if (_active == sheet)
        {
            return true;
        }

        // Needs Start to have run, since _activeOverlay is set there. Any attached finish handler
        // means a transition is still running.
        if (_activeOverlay.onFinished.Count > 0)
        {
            return false;
        }

        if (blackTransition)
        {
            BlackOverlay.gameObject.SetActive(true);
            _activeOverlay = BlackOverlay;
        }
        else
        {
            _activeOverlay = Overlay;
        }
        if (transitionTime <= 0f)
        {
            _activeOverlay.duration = DefaultTransitionTime / 2;
        }
        else
        {
            _activeOverlay.duration = transitionTime / 2;
        }

        _prev = _active;
        _active = sheet;
        // With a previous sheet, the switch runs in two phases through OnFadeOutCompleted. On the
        // very first activation, the new sheet is shown at once and only the forward phase plays,
        // starting from value 1.
        if (_prev)
        {
            _activeOverlay.SetOnFinished(_fadeOutEventDelegate);
            _prev.OnFadeOutStarted();
            // Setting tweenFactor to 1 makes the reverse play run its full duration from the end.
            _activeOverlay.tweenFactor = 1.0f;
            _activeOverlay.PlayReverse();
            return true;
        }
        sheet.ActivateSheet();
        sheet.OnFadeInStarted();
        _activeOverlay.SetOnFinished(_fadeInEventDelegate);
        _activeOverlay.value = 1.0f;
        _activeOverlay.PlayForward();
        return true;
    }

    public void AutoActivateSheet(MenuSheet sheet)
    {
        if (!ActivateSheet(sheet, false, 0.0f))
        {
            _autoactivate = sheet;
        }
    }
}
