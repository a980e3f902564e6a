/*
 * Drives the player each frame with a CharacterController, using raw keyboard axes. The input is
 * turned by the isometric angle and moved at Player_Manager's speed, reduced while airborne. A
 * separate vertical velocity pulls the player down, and the same input turns and animates the
 * character. Start places the player at the spawn point matching Player_Manager's last exit ID and
 * gives that singleton the renderers and hit point. Touching an Enemy-tagged trigger costs one
 * health unless invulnerable, and reaching zero reloads the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player_Movement : MonoBehaviour
{
    [Header("Movement")]
    public float speed = 7f;

    [Header("Jumping")]
    public float jumpForce = 2.5f;
    public float jumpCooldown = 0.25f;
    public float airMultiplier = 0.5f;
    private bool canJump = true;

    [Header("Gravity")]
    public float gravity = -20f;

    [Header("Isometric Settings")]
    public float isometricAngle = 45f;
    public float rotationSmoothTime = 0.1f;

    public PlayerAnimatorController animatorController;
    public CharacterController controller;
    public Vector3 moveDir;
    /// <summary>
    /// Vertical speed in units per second, kept across frames: Jump sets it and HandleGravity
    /// integrates it.
    /// </summary>
    private float yVelocity;
    /// <summary>
    /// Smoothed yaw in degrees, carried between frames together with the rate SmoothDampAngle
    /// updates through its ref argument.
    /// </summary>
    private float currentAngle;
    private float currentAngleVelocity;
    public Rigidbody rb;
    public bool isBlocked;

    [Header("Dust Settings")]
    public GameObject dustTrailPrefab;
    public Transform dustSpawnPoint;
    public float stepInterval = 0.3f;
    [SerializeField] private float dustLifetime = 1f;
    private float stepTimer;
    public SpawPoint[] spawnPoints;

    public Renderer[] renderers;

    [SerializeField] private Transform hitPointReference;


    private void Awake()
    {
        // Both are fetched from this GameObject, replacing anything assigned in the Inspector.
        controller = GetComponent<CharacterController>();
        animatorController = GetComponent<PlayerAnimatorController>();
    }

    private void Start()
    {
        // Must be filled before FindCorrectPoint, which loops over this array.
        spawnPoints = FindObjectsByType<SpawPoint>(FindObjectsSortMode.None);

        FindCorrectPoint();

        // Atribui os renderers ao singleton
        Player_Manager.instance.renderers[0] = renderers[0];
        // Assumes both this array and the singleton's array hold at least three entries.
        Player_Manager.instance.renderers[1] = renderers[1];
        Player_Manager.instance.renderers[2] = renderers[2];
        Player_Manager.instance.hitPointReference = hitPointReference;
    }
    public void FindCorrectPoint()
    {
        foreach (SpawPoint spawnPoint in spawnPoints)
        {
            // The first match wins; with no matching ID the player keeps its placed scene
            // position.
            if (spawnPoint.ID == Player_Manager.instance.LastExitID)
            {
                transform.position = spawnPoint.transform.position;
                return;
            }
        }
    }


    void Update()
    {
        // Player_StunHandler switches this controller off for the length of a stun.
        if (controller == null || !controller.enabled)
            return; // Ignora movimento se estiver desativado

        if (PlayerInputManager.Instance == null || !PlayerInputManager.Instance.inputsEnabled)
            return; // Ignora movimento se bloqueado


        // Detecta se está andando
        Vector3 move = new Vector3(Input.GetAxisRaw("Horizontal"), 0f, Input.GetAxisRaw("Vertical"));

        if (move.magnitude > 0.1f)
        {
            stepTimer += Time.deltaTime;
            if (stepTimer >= stepInterval)
            {
                SpawnDust();
                stepTimer = 0f;
            }
        }
        else
        {
            // Setting the timer to the full interval while idle makes the first moving frame spawn
            // dust at once, since 0.3 plus that frame's deltaTime is already at least 0.3.
            stepTimer = stepInterval;
        }


        // Rotaciona para o espaço isométrico
        moveDir = Quaternion.Euler(0f, isometricAngle, 0f) * move;

        // isGrounded reports the most recent Move call, which is the previous frame's gravity
        // move.
        if (Input.GetKeyDown(KeyCode.Space) && canJump && controller.isGrounded)
        {
            Jump();
        }

        HandleMovement();
        HandleGravity();

        // Rotaciona o personagem
        // Rotaciona se houver movimento
        if (moveDir.magnitude >= 0.01f)
        {
            RotateCharacter();
            animatorController.SetRun();
        }
        else
        {
            animatorController.SetIdle();
        }
    }

    private void HandleMovement()
    {
        if (controller == null || !controller.enabled)
            return; // Ignora movimento se CharacterController estiver desativado

        // Scaled by deltaTime like the gravity, so the walk follows the frame rate and stops while
        // paused (timeScale 0); at Player_Manager's speed 5 this is 5 units per second.
        Vector3 finalMove = moveDir.normalized * Player_Manager.instance.Speed * Time.deltaTime;

        // With the default 0.5, an airborne frame covers half the grounded distance.
        if (!controller.isGrounded)
        {
            finalMove *= airMultiplier; // Reduz o controle aéreo
        }

        controller.Move(finalMove);
    }

    private void HandleGravity()
    {
        if (controller == null || !controller.enabled)
            return; // Ignora gravidade se CharacterController estiver desativado

        if (controller.isGrounded && yVelocity < 0)
        {
            // A small fixed downward speed keeps the controller pressed to the floor so isGrounded
            // stays true, instead of letting the fall speed grow while standing.
            yVelocity = -2f;
        }

        yVelocity += gravity * Time.deltaTime;
        Vector3 gravityMove = new Vector3(0, yVelocity, 0);

        // The velocity was integrated above; scaling by deltaTime again turns it into this frame's
        // displacement.
        controller.Move(gravityMove * Time.deltaTime);

    }

    private void Jump()
    {
        // Launch speed that reaches a height of jumpForce, from v² = 2gh: with 2.5 and -20 this is
        // sqrt(100) = 10 units per second.
        yVelocity = Mathf.Sqrt(jumpForce * -2f * gravity);
        canJump = false;
        // canJump stays false for jumpCooldown seconds, so landing earlier does not allow a second
        // jump yet.
        Invoke(nameof(ResetJump), jumpCooldown);
    }

    private void ResetJump()
    {
        canJump = true;
    }

    private void RotateCharacter()
    {
        // Atan2(x, z) measures yaw from +Z toward +X: pressing only Vertical with isometricAngle
        // 45 gives moveDir (0.707, 0, 0.707) and a target of 45 degrees.
        float targetAngle = Mathf.Atan2(moveDir.x, moveDir.z) * Mathf.Rad2Deg;

        currentAngle = Mathf.SmoothDampAngle(
            currentAngle,
            targetAngle,
            ref currentAngleVelocity,
            rotationSmoothTime
        );

        // Only yaw is set, so the character stays upright.
        transform.rotation = Quaternion.Euler(0f, currentAngle, 0f);
    }

    private void OnTriggerEnter(Collider other)
    {
        // While invulnerable, further enemy contacts cost no health.
        if (other.gameObject.CompareTag("Enemy") && Player_Manager.instance != null && !Player_Manager.instance.IsInvulnerable())
        {
            Player_Manager.instance.Health -= 1;
            Debug.Log("Jogador levou dano! Vida atual: " + Player_Manager.instance.Health);

            StartCoroutine(Player_Manager.instance.BecomeInvulnerable());

            if (Player_Manager.instance.Health <= 0)
            {
                // Death drops the kept player and reloads the active scene, as in
                // Player_Manager.TakeDamage.
                Destroy(gameObject);
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
    }

    private void SpawnDust()
    {
        if (dustTrailPrefab != null && dustSpawnPoint != null)
        {

            GameObject dust = Instantiate(dustTrailPrefab, dustSpawnPoint.position, Quaternion.identity);
            // Each puff destroys itself after dustLifetime seconds, one by default.
            Destroy(dust, dustLifetime);

        }

    }
}
