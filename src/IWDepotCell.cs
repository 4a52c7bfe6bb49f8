/*
 * A depot cell that shows turn arrows for entering and leaving. An entry or exit equal to the
 * configured turn-right direction lights the right arrow, and any other direction lights the left
 * one. All arrows are hidden on enable, and unassigned arrow objects are skipped.
 */
using UnityEngine;

public class IWDepotCell : IWCell
{
    public IWDirection TurnRightEntry;
    public IWDirection TurnRightExit;

    public GameObject EnterTurnRight;
    public GameObject EnterTurnLeft;
    public GameObject ExitTurnRight;
    public GameObject ExitTurnLeft;


    public void ResetDirectionArrows()
    {
        if (EnterTurnLeft)
            EnterTurnLeft.SetActive(false);
        if (EnterTurnRight)
            EnterTurnRight.SetActive(false);
        if (ExitTurnLeft)
            ExitTurnLeft.SetActive(false);
        if (ExitTurnRight)
            ExitTurnRight.SetActive(false);
    }

    /// <summary>
    /// Only switches an arrow on, so call ResetDirectionArrows first when the direction changes.
    /// </summary>
    public void ShowDepotEntryDirection(IWDirection entry)
    {
        if (TurnRightEntry == entry)
        {
            if (EnterTurnRight)
                EnterTurnRight.SetActive(true);
        }
        else
        {
            if (EnterTurnLeft)
                EnterTurnLeft.SetActive(true);
        }
    }

    public void ShowDepotExitDirection(IWDirection exit)
    {
        if (TurnRightExit == exit)
        {
            if (ExitTurnRight)
                ExitTurnRight.SetActive(true);
        }
        else
        {
            if (ExitTurnLeft)
                ExitTurnLeft.SetActive(true);
        }
    }

    void OnEnable()
    {
        ResetDirectionArrows();
    }
}
