/*
 * Animation event targets that enable and then disable the parent EnemyScript's attack collider,
 * so its trigger can hit only between the two events.
 */
using UnityEngine;

public class EnemyAnimationEvents : MonoBehaviour
{
    // Eventos para activar el collider en los ataques
    public void EnableAttackCollider()
    {
        Debug.Log("EnemyAttackEvent");
        gameObject.GetComponentInParent<EnemyScript>().boxColliderAttack.enabled = true;
    }

    public void DisableAttackCollider()
    {
        gameObject.GetComponentInParent<EnemyScript>().boxColliderAttack.enabled = false;
    }
}
