/*
 * Holds a character's Inspector data: name fields, combat and movement stats, icon and minimap
 * sprites, and attack, death and reaction sound sets. It has no behaviour.
 */
using UnityEngine;

public class Details : MonoBehaviour
{
    [Header("Stats")]
    public string      gameName;
    public string      bundle;
    [Header("Stats")]
    public string      nm;
    public float       health;
    public float       damage;
    public float       speed;
    public float       wanderRadius;
    
    [Header("References")]
    public Sprite      iconSprite;
    public Sprite      minimap;

    public AudioClip[] attackSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] reactionSounds;
}
