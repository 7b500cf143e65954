/*
 * Shakes this object's local rotation with Perlin noise for a given duration, fading it out along
 * a damping curve, but only while shaking is switched on. The on/off choice is read from the
 * PlayerPrefs key "Shake" in Start, copied into the toggle, and saved again whenever
 * ChangeCanShake changes it. Each new shake request stops any running shake and starts again from
 * the rotation captured in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CameraShake : MonoBehaviour
{
    private Quaternion originalRot;
    private float speed = 20f;
    private float magnitude = 2f;
    /// <summary>
    /// Maps shake progress from 0 to 1 onto a strength factor: full at 0, about a third at 0.9, and
    /// zero at 1.
    /// </summary>
    private AnimationCurve damper = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.9f, 0.33f, -2f, -2f), new Keyframe(1f, 0f, -5.65f, -5.65f));
    private bool canShake;

    public Toggle toggle;
    public AudioSource sounder;
    public AudioClip switchSound;

    private void Start()
    {
        originalRot = transform.localRotation;
        // A missing key reads as 0, so shaking starts switched off.
        canShake = PlayerPrefs.GetInt("Shake") == 1;
        toggle.isOn = canShake;
    }

    public void ChangeCanShake(bool b)
    {
        // If the value is unchanged, the method returns before the sound plays or the preference
        // is written.
        if (canShake == b) return;
        sounder.PlayOneShot(switchSound);
        canShake = b;
        PlayerPrefs.SetInt("Shake", canShake ? 1 : 0);
    }

    public void ShakeCameraNow(float f)
    {
        if (!canShake) return;

        // Stopping the previous shake keeps two coroutines from writing the rotation at once.
        StopAllCoroutines();
        StartCoroutine(ShakeRotation(f));
    }

    IEnumerator ShakeRotation(float duration)
    {
        Vector3 originalEuler = originalRot.eulerAngles;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            // Example: at progress 0.9 with magnitude 2, the strength is 0.33 * 2, about 0.66
            // degrees.
            float strength = damper != null ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;

            // PerlinNoise returns roughly 0 to 1, so subtracting half the strength centres each
            // offset on zero; a strength of 2 gives about -1 to 1 degrees.
            float x = Mathf.PerlinNoise(Time.time * speed, 0f) * strength - strength / 2f;
            float y = Mathf.PerlinNoise(0f, Time.time * speed) * strength - strength / 2f;
            float z = Mathf.PerlinNoise(0.5f, Time.time * speed * 0.5f) * strength - strength / 2f;

            transform.localRotation = Quaternion.Euler(originalEuler + new Vector3(x, y, z));

            yield return null;
        }

        // Restores the exact starting rotation, because the last noisy frame leaves an offset.
        transform.localRotation = originalRot;
    }
}
