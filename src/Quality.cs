/// <summary>
/// Graphics quality; eLow is QualitySettings level 0, eHigh level 1 (as MenuGameManager sets them).
/// </summary>
public enum Quality
{
    eLow,
    eHigh
}
