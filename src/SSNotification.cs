using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Short notices shown in turn on a label, each for ShowTime seconds. The label sits on a child
/// object, which is hidden while nothing is shown.
/// </summary>
public class SSNotification : MonoBehaviour
{
    public UILabel Label;
    public float ShowTime = 3.0f;

    private Queue<string> _queue = new Queue<string>();
    private string _active;
    private float _timeLeft;

    void Start()
    {
        if (_active == null)
            Label.gameObject.SetActive(false);
    }

    /// <summary>
    /// With unique set, a text already shown or waiting is not added again (repeated taps such as
    /// "You have to Stop!" give one notice).
    /// </summary>
    public void Add(string text, bool unique = false)
    {
        if (unique && (text == _active || _queue.Contains(text)))
            return;

        _queue.Enqueue(text);
        if (_active == null)
            ShowNext();
    }

    /// <summary>
    /// Ends the notice shown now; the next waiting one follows.
    /// </summary>
    public void CancelActiveMessage()
    {
        _active = null;
        Label.gameObject.SetActive(false);
    }

    void Update()
    {
        if (_active != null)
        {
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0)
                CancelActiveMessage();
        }

        if (_active == null && _queue.Count > 0)
            ShowNext();
    }

    private void ShowNext()
    {
        _active = _queue.Dequeue();
        _timeLeft = ShowTime;
        Label.text = _active;
        Label.gameObject.SetActive(true);
    }
}
