/*
 * Holds two inspector-assigned integer ID arrays, Vehicles and Items.
 */
using UnityEngine;

public class IAPData:MonoBehaviour
{
    public int[] Vehicles;
    public int[] Items;
}
