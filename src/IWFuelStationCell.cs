/*
 * A fuel station cell that picks entry and exit arrows against a single RightTurnEntry direction.
 * Arrows are hidden on enable and skipped when unassigned. The show methods only switch arrows on.
 */
using UnityEngine;

public class IWFuelStationCell : IWCell
{
    public IWDirection RightTurnEntry;

    public GameObject EnterRightArrow;
    public GameObject EnterLeftArrow;
    public GameObject ExitRightArrow;
    public GameObject ExitLeftArrow;

    /// <summary>
    /// Adds nothing beyond the base cell's arrow handling. The fuel arrows are driven only through
    /// the methods below.
    /// </summary>
    public override void ShowDirectionArrow(IWDirection cellentry, IWDirection cellexit)
    {
        base.ShowDirectionArrow(cellentry,cellexit);
    }

    public void ResetDirectionArrows()
    {
        if (EnterRightArrow)
            EnterRightArrow.SetActive(false);
        if (EnterLeftArrow)
            EnterLeftArrow.SetActive(false);
        if (ExitRightArrow)
            ExitRightArrow.SetActive(false);
        if (ExitLeftArrow)
            ExitLeftArrow.SetActive(false);
    }

    public void ShowFuelEntryDirection(IWDirection entry)
    {
        if (RightTurnEntry == entry)
        {
            if (EnterRightArrow)
                EnterRightArrow.SetActive(true);
        }
        else
        {
            if (EnterLeftArrow)
                EnterLeftArrow.SetActive(true);
        }
    }

    public void ShowFuelExitDirection(IWDirection exit)
    {
        // Exits compare against the same entry direction with the result inverted. For example, if
        // RightTurnEntry is North, entering from North lights the right arrow and leaving through
        // North lights the left exit arrow.
        if (RightTurnEntry == exit)
        {
            if (ExitLeftArrow)
                ExitLeftArrow.SetActive(true);
        }
        else
        {
            if (ExitRightArrow)
                ExitRightArrow.SetActive(true);
        }
    }

    void OnEnable()
    {
        ResetDirectionArrows();
    }



}
