/*
 * Each frame turns this object to face the same way as the main camera and scales it with the
 * distance to the camera, so its on-screen size stays about constant; at 10 units away the scale
 * is 2.
 */
using UnityEngine;

public class CombatText : MonoBehaviour
{
    private Vector3 scale = new Vector3(0.2f, 0.2f, 0.2f);
    private Transform cam;

    void Start()
    {
        cam = Camera.main.transform;
    }

    void Update()
    {
        transform.LookAt(transform.position + cam.rotation * Vector3.forward, cam.rotation * Vector3.up);
        float distance = Vector3.Distance(cam.position, transform.position);
        transform.localScale = distance * scale;
    }
}
