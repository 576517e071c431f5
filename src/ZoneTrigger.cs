using UnityEngine;

public class ZoneTrigger : MonoBehaviour
{
    // Determinar de que zona son los triggers
    public bool zoneDark;
    public bool zoneLight;

    // Cuando el Player entra en el trigger de la zona
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Comprobamos que es el player
        if (collider.gameObject.tag == "Player")
        {
            Debug.Log("ZoneActivaded");
            if (zoneDark)
            {
                // Guardamos la zona en la que ha entrado
                collider.gameObject.GetComponent<PlayerController>().zoneDarkActivated = true;
                // Convertimos sus enemigos si está en el mundo objetivo
                if (!collider.gameObject.GetComponent<PlayerController>().invertObject.GetComponent<InvertScript>().isInAnotherWorld)
                {
                    foreach (var enemy in collider.gameObject.GetComponent<PlayerController>().invertObject.GetComponent<InvertScript>().enemies)
                    {
                        if (enemy != null && enemy.isFromDarkWorld)
                        {
                            enemy.TransformEnemy(true);
                        }
                    }
                }
            }
            else
            {
                collider.gameObject.GetComponent<PlayerController>().zoneLightActivated = true;
                // Convertimos sus enemigos si está en el mundo objetivo
                if (collider.gameObject.GetComponent<PlayerController>().invertObject.GetComponent<InvertScript>().isInAnotherWorld)
                {
                    foreach (var enemy in collider.gameObject.GetComponent<PlayerController>().invertObject.GetComponent<InvertScript>().enemies)
                    {
                        if (enemy != null && !enemy.isFromDarkWorld)
                        {
                            enemy.TransformEnemy(true);
                        }
                    }
                }
            }
        }
    }

    // Cuando el player sale del trigger desactivamos se la zona
    private void OnTriggerExit2D(Collider2D collider)
    {
        // Comprobamos que es el player
        if (collider.gameObject.tag == "Player")
        {
            Debug.Log("ZoneDeactivated");
            // Desactivamos la zona
            collider.gameObject.GetComponent<PlayerController>().zoneDarkActivated = false;
            collider.gameObject.GetComponent<PlayerController>().zoneLightActivated = false;

            // Volvemos a los enemigos al estado original
            foreach (var enemy in collider.gameObject.GetComponent<PlayerController>().invertObject.GetComponent<InvertScript>().enemies)
            {
                if (enemy != null)
                {
                    enemy.TransformEnemy(false);
                }
            }
        }
    }
}
