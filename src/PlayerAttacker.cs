/*
 * Passes MeleeAttack, a private method reached by message, on to PerformDamage of the controller
 * on this object or a parent.
 */
using UnityEngine;

public class PlayerAttacker : MonoBehaviour
{
    BaseCharacterController controller;

	// Use this for initialization
	void Start ()
    {
        controller = GetComponentInParent<BaseCharacterController>();
	}

    void MeleeAttack()
    {
        controller.PerformDamage();
    }
}
