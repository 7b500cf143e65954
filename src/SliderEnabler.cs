/*
 * Tracks Enemy-tagged colliders inside this trigger: each one that enters shows its slider, and
 * each one that leaves or is reported through EnemyDead is dropped. When the first enemy enters,
 * the next of three fight clips starts and fades in. When the list empties, the music fades out
 * and stops. Each new fade stops the running one first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SliderEnabler : MonoBehaviour
{
    public AudioClip[] fightMusics = new AudioClip[3];
    AudioSource sounder;
    List<Transform> detecteds = new List<Transform>();
    int currentSound;

    void Start()
    {
        sounder = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<Enemy>().EnableSlider();
            detecteds.Add(other.transform);

            // Only the first arrival starts music, and currentSound cycles through 0, 1 and 2 so
            // each fight uses the next clip.
            if (detecteds.Count == 1)
            {
                sounder.clip = fightMusics[currentSound];
                sounder.Play();
                StopAllCoroutines();
                StartCoroutine("FadeIn");

                currentSound++;
                if (currentSound == 3)
                {
                    currentSound = 0;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<Enemy>().DisableSlider();
            detecteds.Remove(other.transform);

            if (detecteds.Count == 0)
            {
                StopAllCoroutines();
                StartCoroutine("FadeOut");
            }
        }
    }

    public void EnemyDead(Transform t)
    {
        if (detecteds.Contains(t))
        {
            // Lets an enemy reported dead leave the list without an exit event, so the count can
            // still reach zero.
            detecteds.Remove(t);
            
            if (detecteds.Count == 0)
            {
                StopAllCoroutines();
                StartCoroutine("FadeOut");
            }
        }
    }

    IEnumerator FadeIn()
    {
        // Volume rises by about 1 per second, so a fade from 0 takes one second; FadeOut falls at
        // half that rate and takes two seconds from full.
        while (sounder.volume < 1)
        {
            sounder.volume += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator FadeOut()
    {
        while (sounder.volume > 0)
        {
            sounder.volume -= Time.deltaTime / 2;
            yield return null;
        }
        sounder.Stop();
    }
}
