/*
 * A seat adjustment panel. Show copies the current seat values from the vehicle input manager into
 * the three sliders, switches to camera 0 with the main camera script off, engages the handbrake
 * and fades the panel in. Each slider event writes its changed axis back through AdjustSeat,
 * together with the other two cached values. OnContinue runs the completion callback once, and
 * Hide restores the camera and handbrake before fading out.
 */
using UnityEngine;

public class AdjustSeatUI : MonoBehaviour 
{
    public UISlider LeftRight;
    public UISlider UpDown;
    public UISlider FwdBck;

    /// <summary>
    /// Set by Hide so a repeated Continue press does nothing until the next Show.
    /// </summary>
    bool _done;
    SSTools.Callback _completedCallback;
    // keep track of values because sync with slider
    VehicleInputManager _vim;
    float _updown = 0;
    float _fwdbck = 0;
    float _leftright = 0;
    int _activeCamera;
    bool _handbrake = false;

    public void OnContinue()
    {
        if (_done)
            return;

        if (_completedCallback != null)
            _completedCallback();

        Hide();
    }

    /// <summary>
    /// Centers all three axes at 0.5, the midpoint of the slider range from 0 to 1.
    /// </summary>
    public void OnReset()
    {
        _updown = _fwdbck = _leftright = 0.5f;
        LeftRight.value = _leftright;
        UpDown.value = _updown;
        FwdBck.value = _fwdbck;

        _vim.AdjustSeat(_updown, _fwdbck, _leftright);
    }

    void Hide()
    {
        TweenAlpha tween = GetComponent<TweenAlpha>();
        tween.SetOnFinished(() => { gameObject.SetActive(false); });
        tween.PlayReverse();

        _vim.SetCamera(_activeCamera);
        _vim.MainCameraScript.enabled = true;

        // restore the handbrake state saved in Show
        if (!_handbrake)
        {
            _vim.ToggleHandBrake();
        }

        _vim = null;
        _done = true;

        UIHelper.Instance.RemoveAll(transform);
    }

    public void Show(VehicleInputManager vim, SSTools.Callback completed)
    {
        _done = false;
        _vim = vim;
        _vim.GetSeatAdjustments(out _updown, out _fwdbck, out _leftright);
        _vim.AdjustSeat(_updown, _fwdbck, _leftright);

        _completedCallback = completed;

        LeftRight.value = _leftright;
        UpDown.value = _updown;
        FwdBck.value = _fwdbck;

        // save current camera
        _activeCamera = _vim.GetActiveCamera();
        // switch the current camera to monitor view, as it's used during the seat adjustment
        _vim.SetCamera(0);
        _vim.MainCameraScript.enabled = false;

        gameObject.SetActive(true);

        TweenAlpha tween = GetComponent<TweenAlpha>();
        tween.onFinished.Clear();
        tween.value = 0;
        tween.PlayForward();

        // press the handbrake & save state
        _handbrake = !_vim.ToggleHandBrake();
        if(_handbrake)
            _vim.ToggleHandBrake();

        UIHelper.Instance.AddAll(transform, false);
    }

    /// <summary>
    /// Ignores events while the panel is inactive, such as those from the slider values Show sets
    /// before activating the panel.
    /// </summary>
    public void OnSliderUpDown()
    {
        if (!gameObject.activeSelf)
            return;

        _updown = UIProgressBar.current.value;
        _vim.AdjustSeat(_updown, _fwdbck, _leftright);
    }

    public void OnSliderFwdBck()
    {
        if (!gameObject.activeSelf)
            return;

        _fwdbck = UIProgressBar.current.value;
        _vim.AdjustSeat(_updown, _fwdbck, _leftright);
    }

    public void OnSliderLeftRight()
    {
        if (!gameObject.activeSelf)
            return;

        _leftright = UIProgressBar.current.value;
        _vim.AdjustSeat(_updown, _fwdbck, _leftright);
    }
}
