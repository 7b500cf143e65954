/*
 * Plays one clip picked at random from sounds each time the object is enabled.
 */
using UnityEngine;

public class RandomSound : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioClip[] sounds;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        // The integer Range excludes its upper bound, so the index stays inside the array.
        audioSource.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
    }
}
