/*
 * Spins the object about z at 200 degrees per second while bobbing it between its enable-time
 * position and a point 0.5 units higher, with a full up-and-down cycle every 2 / 0.6, about 3.3
 * seconds.
 */
using UnityEngine;

public class CoinRotater : MonoBehaviour
{
    private Vector3 rotationSpeed = new Vector3(0f, 0f, 200f);
    private Vector3 firstPos;
    private Vector3 secondPos;
    private Vector3 offset = new Vector3(0f, 0.5f, 0f);
    private float moveSpeed = 0.6f;

    void OnEnable()
    {
        // Captured on every enable, so a reused object bobs from wherever it was placed.
        firstPos = transform.position;
        secondPos = transform.position + offset;
    }

    void Update()
    {
        transform.Rotate(rotationSpeed * Time.deltaTime);
        float t = Mathf.PingPong(Time.time * moveSpeed, 1);
        transform.position = Vector3.Lerp(firstPos, secondPos, t);
    }
}
