using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    // Velocidad a la la que se mueve el enemigo
    public float speed = 10f;

    // Distancia a la que se moverá el enemigo
    public float distance = 5f;

    // Tiempo de espera del enemigo
    public float waitTime = 2f;

    // Variable para elegir el mundo al que pertenece el enemigo
    public bool isFromDarkWorld = true;

    // Posiciones del enemigo para movimiento
    public Vector3 originalPosition;
    public Vector3 targetPosition;

    // Velocidad original del enemigo
    private float originalSpeed;

    // Referencia del Player
    private PlayerController player;

    // Variable para comprobar si el enemigo ha sido transformado
    public bool transformed = false;

    // Referencia del Collider de Ataque
    public BoxCollider2D boxColliderAttack;

    // Referencia del Animator
    public Animator animator;

    // Posición del enemigo en anterior frame a la actual
    private Vector3 lastPos;

    // Distancia del enemigo hacia el player
    public float distanceFromPlayer;

    // Establecer al inicio
    private void Awake() {
        // Patrol endpoints are fixed at load: the start point and a point distance units to its
        // right, e.g. x=3 gives a target at x=8.
        originalPosition = transform.position;
        targetPosition = new Vector3(originalPosition.x + distance, originalPosition.y, originalPosition.z);

        // Takes the first PlayerController in the scene, so the chase assumes exactly one player.
        player = FindObjectOfType<PlayerController>();
        originalSpeed = speed;
    }
    void Update()
    {
        if (!transformed){
            // Establecemos la velocidad del enemigo a la velocidad original
            speed = originalSpeed;

            // Comprobamos si el enemigo ha llegado a su posición objetivo, le cambiamos la escala y lo movemos a la posición original para que ande en bucle
            if (transform.position.x == targetPosition.x)
            {
                GetComponentInChildren<SpriteRenderer>().transform.localScale = new Vector3(1, 1, 1);
                animator.SetBool("walking", false);
                // Starts a new coroutine on every frame the enemy sits on the endpoint, so several
                // waits can overlap during the pause.
                StartCoroutine(WaitAndMove(originalPosition));
            }

            // Comprobamos si el enemigo ha llegado a su posición original, le cambiamos la escala y lo movemos a la posición objetivo para que ande en bucle
            if (transform.position.x == originalPosition.x)
            {
                GetComponentInChildren<SpriteRenderer>().transform.localScale = new Vector3(-1, 1, 1);
                animator.SetBool("walking", false);
                StartCoroutine(WaitAndMove(targetPosition));
            }
        }
        else
        {
            // Si el enemigo se ha convertido a otro mundo seguirá al player
            speed = 4.0f;
            // Llamamos a movimiento
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, speed * Time.deltaTime);

            // Distancia del enemigo hacia el player
            distanceFromPlayer = (player.transform.position.x - gameObject.transform.position.x);

            // Le cambiamos la escala al enemigo
            if (distanceFromPlayer < 0)
            {
                gameObject.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                gameObject.transform.localScale = new Vector3(-1, 1, 1);
            }

            // Si el enemigo llega al player este lo ataca
            if (Mathf.Abs(distanceFromPlayer) <= 4)
            {
                animator.SetTrigger("attacking1");
            }
        }

       
    }

    // Transmitimos a los animators y coroutines
    private IEnumerator WaitAndMove(Vector3 newPosition)
    {
        // waitTime is scaled time, so the wait stops while the game is paused with timeScale 0.
        yield return new WaitForSeconds(waitTime);
        animator.SetBool("walking", true);
        // Moves one frame's step only; the enemy then leaves the endpoint, and patrol continues
        // from later coroutines and frames.
        transform.position = Vector3.MoveTowards(transform.position, newPosition, speed * Time.deltaTime);
    }

    // Método para transformar enemigo de un mundo a otro
    public void TransformEnemy(bool newState)
    {
        // The animator flag and the chase state always change together.
        animator.SetBool("transforming", newState);
        transformed = newState;
        if (!transformed)
        {
            animator.SetBool("walking", false);
            // Back to its start with no waits left over, where the patrol branch in Update takes over.
            StopAllCoroutines();
            transform.position = originalPosition;
        }
    }
}
