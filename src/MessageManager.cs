using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue of message boxes: messages wait in turn and the MessageUI shows one at a time; the next
/// one is shown when the open one is closed by its OK or Cancel button.
/// </summary>
public class MessageManager : MonoBehaviour
{
    public MessageUI Message;

    class QueuedMessage
    {
        public string Text;
        public string Title;
        public SSTools.Callback OkCallback;
        public string OkText;
        public SSTools.Callback CancelCallback;
    }

    private Queue<QueuedMessage> _queue = new Queue<QueuedMessage>();
    private bool _showing = false;

    private static MessageManager _instance;
    public static MessageManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // The last manager to wake is the scene's own.
        _instance = this;
    }

    /// <summary>
    /// A message with an OK callback is a question and also gets a Cancel button; the cancel
    /// callback, when given, runs on Cancel.
    /// </summary>
    public void AddMessage(string text, string title = "Info", SSTools.Callback okCallback = null, string okText = "OK", SSTools.Callback cancelCallback = null)
    {
        QueuedMessage m = new QueuedMessage();
        m.Text = text;
        m.Title = title;
        m.OkCallback = okCallback;
        m.OkText = okText;
        m.CancelCallback = cancelCallback;
        _queue.Enqueue(m);

        if (!_showing)
        {
            ShowNext();
        }
    }

    private void ShowNext()
    {
        if (_queue.Count == 0)
        {
            _showing = false;
            return;
        }

        _showing = true;
        QueuedMessage m = _queue.Dequeue();
        bool question = m.OkCallback != null || m.CancelCallback != null;
        Message.Show(m.Text, m.Title, m.OkText, question, () =>
        {
            if (m.OkCallback != null)
                m.OkCallback();
            ShowNext();
        }, () =>
        {
            if (m.CancelCallback != null)
                m.CancelCallback();
            ShowNext();
        });
    }
}
