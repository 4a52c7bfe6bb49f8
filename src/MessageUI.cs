using UnityEngine;

/// <summary>
/// The message box MessageManager shows: title, text, an OK button and, for questions, a Cancel
/// button.
/// </summary>
public class MessageUI : MonoBehaviour
{
    public UILabel Title;
    public UILabel Text;
    public UIButton OkBtn;
    public UIButton CancelBtn;

    private bool _done = true;
    private SSTools.Callback _okCallback;
    private SSTools.Callback _cancelCallback;

    void Awake()
    {
        OkBtn.onClick.Add(new EventDelegate(OnOk));
        CancelBtn.onClick.Add(new EventDelegate(OnCancel));
    }

    /// <summary>
    /// The box is hidden before a callback runs, so a callback may show the next message at once.
    /// </summary>
    public void OnOk()
    {
        if (_done)
            return;
        Hide();
        if (_okCallback != null)
            _okCallback();
    }

    public void OnCancel()
    {
        if (_done)
            return;
        Hide();
        if (_cancelCallback != null)
            _cancelCallback();
    }

    private void Hide()
    {
        _done = true;
        gameObject.SetActive(false);
    }

    public void Show(string text, string title, string okText, bool cancel, SSTools.Callback okCallback, SSTools.Callback cancelCallback)
    {
        _done = false;
        _okCallback = okCallback;
        _cancelCallback = cancelCallback;

        gameObject.SetActive(true);

        Title.text = title;
        Text.text = text;
        OkBtn.GetComponentInChildren<UILabel>().text = okText;
        CancelBtn.gameObject.SetActive(cancel);
    }
}
