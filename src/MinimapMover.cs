/*
 * Keeps this object 20 units above the object tagged "Player", which is found once in Start.
 */
using UnityEngine;

public class MinimapMover : MonoBehaviour
{
    private Vector3 offset = new Vector3(0f, 20f, 0f);
    private Transform target;

    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        transform.position = target.position + offset;
    }
}
