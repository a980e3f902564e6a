/*
 * An enemy that turns toward the player at a capped rate and keeps moving along its facing each
 * frame, can be held at a fixed height, and hurts the player on trigger contact with a cooldown.
 * Start puts an Inspector-set renderer in place after the base setup. Update runs the inherited
 * health check, finds the player by tag if none is known, then steers and moves.
 */
using UnityEngine;

public class Enemy_MoscaBarata : Enemy_Manager
{
    [Header("Movimentação Aérea")]
    public bool isFlying;
    public float flyHeight = 2f;
    public float turnSpeed = 90f;

    [SerializeField] private Renderer customRenderer;

    [Header("Combate")]
    public int damageToPlayer = 1;
    public float damageCooldown = 1f;

    [Header("Debug")]
    public bool logCombate = true;

    private float lastDamageTime = 0f;

    protected override void Start()
    {
        base.Start();

        if (customRenderer != null)
        {
            // This is assigned after base.Start, so once Start ends this renderer is in place and
            // originalColor is read from its material.
            rend = customRenderer;
            originalColor = rend.material.color;
            Debug.Log($"🎨 Renderer atribuído manualmente em {gameObject.name}");
        }
        else
        {
            Debug.LogError($"❌ customRenderer não atribuído manualmente no {gameObject.name}! Atribua no Inspector.");
        }
    }

    protected override void Update()
    {
        // 🔁 Processa status e morte, herdado de Enemy_Manager
        CheckHealth();

        if (player == null)
        {
            GameObject playerObj = GameObject.FindWithTag("Player");

            if (playerObj != null)
            {
                player = playerObj.transform;
                if (logCombate)
                {
                    Debug.Log($"✅ {gameObject.name}: Player encontrado no Update.");
                }
            }
            else
            {
                // Without a tagged player the frame ends here, so nothing turns or moves until a
                // player exists.
                return;
            }
        }

        Vector3 direction = (player.position - transform.position);
        // Flattening the direction to the ground plane keeps the turn to yaw only.
        direction.y = 0f;

        if (direction.sqrMagnitude > 0.01f)
        {
            Vector3 currentForward = transform.forward;
            currentForward.y = 0f;

            // RotateTowards turns at most turnSpeed degrees per second, converted to radians for
            // this frame. At 90 and 60 fps that is about 1.5 degrees a frame, and the zero
            // magnitude delta leaves the vector's length unchanged.
            Vector3 newDirection = Vector3.RotateTowards(
                currentForward,
                direction.normalized,
                turnSpeed * Mathf.Deg2Rad * Time.deltaTime,
                0f);

            transform.rotation = Quaternion.LookRotation(newDirection, Vector3.up);
        }

        // The enemy moves along its facing even while it is still turning, so its path curves
        // toward the player instead of heading straight at them.
        Vector3 movement = transform.forward * speed * Time.deltaTime;

        if (isFlying)
        {
            movement.y = 0f;
        }
        transform.position += movement;

        if (isFlying)
        {
            Vector3 pos = transform.position;
            // The height is set to flyHeight after each move, so a flying enemy stays at that
            // height every frame.
            pos.y = flyHeight;
            transform.position = pos;
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.T))
        {
            Debug.Log($"🧪 Tecla T pressionada: tentando causar dano direto.");
            TakeDamage(1);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;

        // lastDamageTime starts at 0, so the first hit can land once Time.time reaches
        // damageCooldown. The timestamp changes only when a Player_Manager was actually damaged.
        if (Time.time - lastDamageTime >= damageCooldown)
        {
            Player_Manager player = other.GetComponent<Player_Manager>();
            if (player != null)
            {
                player.TakeDamage(damageToPlayer);
                lastDamageTime = Time.time;
                Debug.Log($"🪲 {gameObject.name} causou {damageToPlayer} de dano ao Player!");
            }
        }
    }
}
