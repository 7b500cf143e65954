/*
 * Holds only an array of names, exposed to the Inspector.
 */
using UnityEngine;

public class RandomNames : MonoBehaviour
{
    public string[] names;
}
