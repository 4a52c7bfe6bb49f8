using UnityEngine;

/// <summary>
/// A trash container's refill state: RefillTime is the Unix second it is full again, 0 while full.
/// UIIcon is its minimap element.
/// </summary>
public class ContainerState
{
    public int RefillTime;
    public GameObject UIIcon;
}
