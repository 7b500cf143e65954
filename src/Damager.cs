/*
 * Trigger on the damage box: each Enemy-tagged collider it touches takes a randomized hit from the
 * parent controller, and the camera shakes harder when that hit kills.
 */
using UnityEngine;

public class Damager : MonoBehaviour
{
    BaseCharacterController controller;

    void Start()
    {
        controller = GetComponentInParent<BaseCharacterController>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            bool isdead = other.GetComponent<Enemy>().GetDamage(controller.GetDamageamount(), Enemy.Types.Companion, controller.transform);
            controller.ShakeEffect(isdead ? .5f : .2f);
        }        
    }
}
