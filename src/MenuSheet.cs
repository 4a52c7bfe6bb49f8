/*
 * The base for menu screens. Each sheet shows or hides its Objs, holds the references given by
 * Initialize, and moves to NextSheet or PrevSheet through MenuSheetManager, playing an optional
 * camera path animation. The manager calls ActivateSheet, OnFadeInStarted, OnFadeInCompleted,
 * OnFadeOutStarted and DeactivateSheet around its overlay fades, and subclasses override these
 * hooks.
 */
using UnityEngine;

public class MenuSheet : MonoBehaviour
{
    public GameObject[]     Objs;
    public MenuSheet        NextSheet;
    public MenuSheet        PrevSheet;
    public CameraPathAnimator   NextAnim;
    public bool             ReverseNextAnim = false;
    public CameraPathAnimator   PrevAnim;
    public bool             ReversePrevAnim = false;
    protected MenuSheetManager _manager;
    protected LocalPlayer   _local;
    protected APIManager    _api;
    protected bool          _sheetVisible;
    protected GameDataProperties   _data;

    /// <summary>
    /// Every sheet starts hidden, so it becomes visible only through the manager. The parent
    /// manager found here is later replaced by Initialize.
    /// </summary>
    protected virtual void Awake()
    {
        _manager = GetComponentInParent<MenuSheetManager>();
        DeactivateSheet();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void Initialize(MenuSheetManager mgr, APIManager api, LocalPlayer local, GameDataProperties gd)
    {
        _manager = mgr;
        _api = api;
        _local = local;
        _data = gd;
    }

    public virtual void ActivateSheet()
    {
        foreach (GameObject go in Objs)
            go.SetActive(true);
    }

    public virtual void DeactivateSheet()
    {
        foreach (GameObject go in Objs)
            go.SetActive(false);
        // _sheetVisible is true only from the end of fade-in until the next deactivation.
        _sheetVisible = false;
    }

    public virtual void OnFadeInCompleted()
    {
        _sheetVisible = true;
    }

    public virtual void OnFadeInStarted()
    {
    }

    public virtual void OnFadeOutStarted()
    {
    }

    public virtual void OnNextButton()
    {
        if (NextSheet)
        {
            // The transition lasts as long as the camera animation; without one, 0 is passed and
            // the manager uses its default time. The camera moves only if the manager accepts the
            // transition, so a refused request leaves it still.
            if (_manager.ActivateSheet(NextSheet, false, NextAnim != null ? NextAnim.animationDuration : 0.0f))
            {
                if (NextAnim)
                {
                    if (ReverseNextAnim)
                    {
                        NextAnim.PlayReverse();
                    }
                    else
                    {
                        NextAnim.PlayForward();
                    }
                }
            }
        }
    }

    public virtual void OnPrevButton()
    {
        if (PrevSheet)
        {
            // Mirrors OnNextButton, using PrevSheet, PrevAnim and ReversePrevAnim.
            if (_manager.ActivateSheet(PrevSheet, false, PrevAnim != null ? PrevAnim.animationDuration : 0.0f))
            {
                if (PrevAnim)
                {
                    if (ReversePrevAnim)
                    {
                        PrevAnim.PlayReverse();
                    }
                    else
                    {
                        PrevAnim.PlayForward();
                    }
                }
            }
        }
    }

    protected virtual void OnDestroy()
    {
    }
}
