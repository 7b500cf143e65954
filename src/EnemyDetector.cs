/*
 * Passes trigger enter and exit events from this collider to the parent Enemy's TargetEnter and
 * TargetExit.
 */
using UnityEngine;

public class EnemyDetector : MonoBehaviour
{
    private Enemy enemy;

    void Start()
    {
        enemy = GetComponentInParent<Enemy>();
    }

    void OnTriggerEnter(Collider other)
    {
        enemy.TargetEnter(other.transform);
    }

    void OnTriggerExit(Collider other)
    {
        enemy.TargetExit(other.transform);
    }
}
