/*
 * Ends an Enemy's attack when this animator state is entered, caching the Enemy lookup.
 */
using UnityEngine;

public class EnemyAttackFinisher : StateMachineBehaviour
{
    private Enemy enemy;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        if (!enemy)
        {
            enemy = animator.GetComponent<Enemy>();
        }
        enemy.FinishAttack();
	}
}
