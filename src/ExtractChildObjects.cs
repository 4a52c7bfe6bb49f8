/*
 * Holds a main object and a list of other objects, with no behaviour.
 */
using UnityEngine;

public class ExtractChildObjects : MonoBehaviour
{
	public GameObject MainObject;
	public GameObject[] Objects;
}
