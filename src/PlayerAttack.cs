using UnityEngine;

public class PlayerAttack : MonoBehaviour
{
    // Comprueba si se ha tocado con el ataque a un enemigo y lo destruye
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only hostile enemies can be hit; an object tagged "Enemy" without EnemyScript throws
        // here.
        if(collider.gameObject.tag == "Enemy" && collider.gameObject.GetComponent<EnemyScript>().transformed)
        {
            Debug.Log("EnemyHit");
            Destroy(collider.gameObject);
        }
    }
}
