using UnityEngine;

/// <summary>
/// Follows the player from behind along its own forward at the saved zoom distance. Rotation is
/// left to CameraShake.
/// </summary>
public class RpgCamera : MonoBehaviour {
    [HideInInspector]
    public float distanceMultiplier = 1;
    Transform target;
    float zoom;

    void Start() {
        target = GameObject.FindGameObjectWithTag("Player").transform;
        zoom = PlayerPrefs.GetFloat("Zoom");
    }

    void LateUpdate() {
        transform.position = target.position - transform.forward * (zoom * distanceMultiplier);
    }
}
