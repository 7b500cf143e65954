/*
 * Deactivates its GameObject time seconds after each enable.
 */
using UnityEngine;

public class DisableTimer : MonoBehaviour
{
    public float time;

    private void OnEnable()
    {
        Invoke("DisableThis", time);
    }

    private void DisableThis() => gameObject.SetActive(false);
}
