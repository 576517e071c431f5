using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    // Comprueba si el Player está en contacto con el collider de ataque
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only objects tagged "Player" take damage, and they must carry a PlayerController or this
        // throws.
        if(collider.gameObject.tag == "Player")
        {
            Debug.Log("PlayerHit");
            // El enemigo daña al player
            collider.gameObject.GetComponent<PlayerController>().health -= 1f;
        }
    }
}
