/*
 * Holds a maximum health value, hidden from the Inspector.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    [HideInInspector]
    public float maxHealth;
}
