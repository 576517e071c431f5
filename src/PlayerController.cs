using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    // Velocidad a la que se mueve el player
    public float speed = 10.0f;

    // Velocidad de impulso que dá el salto
    public float jumpForce = 30f;

    // Velocidad de impulso que dá el dash
    public float dashVelocity = 10.0f;

    // Vida del player
    public float health = 10.0f;

    // Input Actions para las acciones
    private PlayerInput playerInput;
    private Rigidbody2D rb;
    private bool isGrounded;
    private AudioSource audioSource;
    private AudioClip dashSound;
    private AudioClip walkSound;
    private AudioClip attackSound;

    // Objeto del que obtenemos si ha cambiado entre mundos
    public GameObject invertObject;

    // Variables para las acciones
    private InputAction jumpAction;
    private InputAction moveAction;
    private InputAction dashAction;
    private InputAction invertAction;
    private InputAction attackAction;

    // Variables para el Animator y BoxCollider de Attack
    public Animator animator;
    public BoxCollider2D boxColliderAttack;

    // Booleanas para comprobar si estamos en alguna zona
    public bool zoneDarkActivated = false;
    public bool zoneLightActivated = false;

    // Eliminar Action Maps
    private void OnDisable()
    {
        // The action references are fetched again here so the unsubscribe works even if Awake
        // never stored them.
        playerInput = GetComponent<PlayerInput>();
        jumpAction = playerInput.actions["Jump"];
        moveAction = playerInput.actions["Move"];
        dashAction = playerInput.actions["Dash"];
        invertAction = playerInput.actions["SwitchWorld"];
        attackAction = playerInput.actions["Attack"];

        jumpAction.performed -= JumpAction;
        jumpAction.canceled -= JumpAction;
        moveAction.performed -= MoveAction;
        moveAction.canceled -= MoveAction;
        dashAction.performed -= DashAction;
        dashAction.canceled -= DashAction;
        invertAction.performed -= InvertAction;
        invertAction.canceled -= InvertAction;
        attackAction.performed -= AttackAction;
        attackAction.canceled -= AttackAction;
    }

    // Establecer referencias al inicio
    void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        rb = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();

        jumpAction = playerInput.actions["Jump"];
        moveAction = playerInput.actions["Move"];
        dashAction = playerInput.actions["Dash"];
        invertAction = playerInput.actions["SwitchWorld"];
        attackAction = playerInput.actions["Attack"];

        // Handlers are attached to both performed and canceled, so each one checks the phase
        // itself.
        jumpAction.performed += JumpAction;
        jumpAction.canceled += JumpAction;
        moveAction.performed += MoveAction;
        moveAction.canceled += MoveAction;
        dashAction.performed += DashAction;
        dashAction.canceled += DashAction;
        invertAction.performed += InvertAction;
        invertAction.canceled += InvertAction;
        attackAction.performed += AttackAction;
        attackAction.canceled += AttackAction;
    }

    private void Start()
    {
        //Set clips
        dashSound = (AudioClip)Resources.Load("sfx_dash2");
        attackSound = (AudioClip)Resources.Load("sfx_swing");
        walkSound = (AudioClip)Resources.Load("sfx_footsteps");
    }

    // Leer Move para debug
    private void MoveAction(InputAction.CallbackContext context)
    {
        Debug.Log("Move");
    }

    // Saltar: le da fuerza al player hacia arriba
    private void JumpAction(InputAction.CallbackContext context)
    {
        if (context.performed && isGrounded)
        {
            Debug.Log("Jump");
            // An impulse adds to current velocity; isGrounded only goes false when a trigger is
            // exited.
            rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            animator.SetTrigger("jumping");
        }
    }

    // Dash: le da velocidad al player durante un léxico en sentido de la dirección en la que está mirando
    private void DashAction(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            Debug.Log("Dash! started");
            // The facing sign from localScale.x sets direction, e.g. -1 × 10 gives a dash of -10
            // to the left.
            rb.velocity = new Vector2(dashVelocity * transform.localScale.x, rb.velocity.y);
            animator.SetBool("dashing", true);

            // Reproducir sonido de dash
            audioSource.clip = dashSound;
            audioSource.Play();
        }

        if (context.canceled)
        {
            Debug.Log("Dash! ended");
            animator.SetBool("dashing", false);
        }
    }


    // Cambiar de mundos llamando a metodo de invert
    private void InvertAction(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            Debug.Log("Switch World");
            invertObject.GetComponent<InvertScript>().SwitchWorld();
        }
    }

    // Atacar: hace que aparezca un trigger que se usa para comprobar que los enemigos en el mundo actual se destruyen o no tocan al player
    private void AttackAction(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            animator.SetTrigger("attacking");
            audioSource.clip = attackSound;
            audioSource.Play();
        }
    }

    // Detectar el suelo
    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag("Ground"))
        {
            isGrounded = true;
        }
    }

    // Dejar de detectar el suelo
    void OnTriggerExit2D(Collider2D collider)
    {
        // Leaving any trigger, a zone included, clears the grounded state, not only leaving
        // Ground.
        isGrounded = false;
    }

    // Control del personaje
    void Update()
    {
        // Si está tocando el suelo
        if (isGrounded)
        {
            // Si va a la derecha cambiamos de dirección
            if (moveAction.ReadValue<Vector2>().x > 0)
            {
                transform.localScale = new Vector3(1, 1, 1);
            }
            // Si va a la izquirda cambiamos de dirección
            else if (moveAction.ReadValue<Vector2>().x < 0)
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }

            // Caminar
            if (dashAction.ReadValue<float>() <= 0)
            {
                rb.velocity = new Vector2(moveAction.ReadValue<Vector2>().x * speed, rb.velocity.y);
                animator.SetFloat("walking", Mathf.Abs(moveAction.ReadValue<Vector2>().x));
            }
        }

        // Muerte del player
        if(health <= 0)
        {
            Debug.Log("Game Over");
            SceneManager.LoadScene("MainMenu");
        }
    }
}
