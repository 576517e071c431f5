/*
 * Animation event targets that turn the parent PlayerController's attack collider on and off, so
 * PlayerAttack's trigger can destroy enemies only between the two events.
 */
using UnityEngine;

public class PlayerAnimationEvents : MonoBehaviour
{
    // Eventos para activar el collider en los ataques
    public void EnableAttackCollider()
    {
        Debug.Log("AttackEvent");
        gameObject.GetComponentInParent<PlayerController>().boxColliderAttack.enabled = true;
    }

    public void DisableAttackCollider()
    {
        gameObject.GetComponentInParent<PlayerController>().boxColliderAttack.enabled = false;
    }
}
