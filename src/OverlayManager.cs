using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world's full-screen black overlay. Fades run one after another in scaled time, each calling
/// its callback when it ends.
/// </summary>
public class OverlayManager : MonoBehaviour
{
    /// <summary>
    /// Full-screen black widget on a child object, hidden while fully clear.
    /// </summary>
    public UIWidget Black;
    public UILabel Text;
    /// <summary>
    /// Seconds of one fade, to black or back.
    /// </summary>
    public float FadeTime = 0.5f;

    class Fade
    {
        public float Target;
        public SSTools.Callback Done;
    }

    private Queue<Fade> _fades = new Queue<Fade>();
    private float _alpha = 0f;

    private static OverlayManager _instance;
    public static OverlayManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public void SetBlack()
    {
        SetAlpha(1f);
    }

    public void SetText(string text)
    {
        Text.text = text;
    }

    public void DoFadeIn(SSTools.Callback done)
    {
        AddFade(0f, done);
    }

    public void DoFadeOut(SSTools.Callback done)
    {
        AddFade(1f, done);
    }

    /// <summary>
    /// Fades to black, runs onBlack, fades back in, then runs onDone.
    /// </summary>
    public void DoCycle(SSTools.Callback onBlack, SSTools.Callback onDone = null)
    {
        AddFade(1f, onBlack);
        AddFade(0f, onDone);
    }

    public bool IsPlaying()
    {
        return _fades.Count > 0;
    }

    void Update()
    {
        if (_fades.Count == 0)
            return;

        Fade f = _fades.Peek();
        SetAlpha(Mathf.MoveTowards(_alpha, f.Target, Time.deltaTime / FadeTime));
        if (_alpha == f.Target)
        {
            _fades.Dequeue();
            if (f.Done != null)
                f.Done();
        }
    }

    private void AddFade(float target, SSTools.Callback done)
    {
        Fade f = new Fade();
        f.Target = target;
        f.Done = done;
        _fades.Enqueue(f);
    }

    private void SetAlpha(float a)
    {
        _alpha = a;
        Black.alpha = a;
        Black.gameObject.SetActive(a > 0f);
    }
}
