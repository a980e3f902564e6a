/*
 * Shared base for enemies. Each frame, two sphere checks against the player layer choose patrol,
 * chase or attack, and subclasses override Move and Attack to give each state its behaviour.
 * Damage lowers health, refreshes the health bar and starts a flash, a shake and a short knockback
 * as parallel coroutines. Death can come from TakeDamage or the per-frame check. It grants XP to
 * the player manager, spawns material drops and an optional explosion, then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class Enemy_Manager : MonoBehaviour
{
    public enum EnemyState { Patrol, Chase, Attack }
    protected EnemyState currentState;
    [Header("Atributos Gerais")]
    [SerializeField] protected int health = 5;
    [SerializeField] protected int maxHealth = 5;
    [SerializeField] protected int damage = 1;
    [SerializeField] protected float speed = 5f;
    [SerializeField] protected float defense;

    [Header("Ataque")]
    public float attackCooldown = 2f;
    /// <summary>
    /// The base class never reads or writes this; subclasses clear it and set it again around their
    /// own attacks.
    /// </summary>
    protected bool canAttack = true;
    public float attackDashForce = 7f;
    public float attackDashDuration = 0.2f;
    public float hitCooldown = 1f;
    public int xpDrop;

    [Header("Drop de Materiais")]
    [SerializeField] private GameObject[] materialDrops;
    [SerializeField] private int[] dropQuantities;
    

    [Header("Componentes")]
    public NavMeshAgent agent;
    public Rigidbody rb;
    protected Renderer rend;
    protected Color originalColor;
    protected Transform player;
    [Header("Feedback Visual")]
    public GameObject hitParticlePrefab;

    [SerializeField] private Image health_Bar;                    //UI :3
    public Transform player_Camera;


    [Header("Patrulha")]
    public Vector3 walkPoint;
    protected bool walkPointSet;
    protected float walkPointRange;
    protected bool isDashing;
    protected float lastHitTime;
    protected bool isDead;

    [Header("Detecção")]
    public LayerMask whatIsGround;
    [Header("Detecção")]
    public LayerMask whatIsPlayer;
    protected float sightRange;
    protected float attackRange;
    protected bool playerInSightRange, playerInAttackRange;
    public GameObject enemyObject;

    [Header("Feedback de Morte")]         //mostrar efeito quando o inimigo estiver morrendo
    public GameObject deathExplosionPrefab; // Prefab com a animação de explosão

    void Awake()
    {
        // player_Camera becomes the main camera's transform when a camera is tagged MainCamera;
        // otherwise it keeps its inspector value.
        if (Camera.main != null)
        {
            player_Camera = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning("Camera.main não encontrada. Verifique se há uma câmera com a tag 'MainCamera'.");
        }
    }
    protected virtual void Start()
    {
        // With no player in the scene yet this stays null, and the rest of Start still runs.
        player = GameObject.FindWithTag("Player")?.transform;
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        // The renderer may sit on a child, and its colour is cached for FlashDamage to restore.
        rend = GetComponentInChildren<Renderer>();

        if (rend != null)
        {
            originalColor = rend.material.color;


        }
        // Any inspector value of health is replaced, so an enemy starts at maxHealth.
        health = maxHealth;

    }

    protected virtual void Update()
    {
        playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
        playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);

        // If sightRange is smaller than attackRange, a player in the attack sphere only matches no
        // branch, and currentState keeps the previous frame's value.
        if (!playerInSightRange && !playerInAttackRange)
        {
            currentState = EnemyState.Patrol;
        }

        else if (playerInSightRange && !playerInAttackRange)
        {
            currentState = EnemyState.Chase;
        }

        else if (playerInSightRange && playerInAttackRange)
        {
            currentState = EnemyState.Attack;
        }

        switch (currentState)
        {
            case EnemyState.Patrol: Patrol(); break;
            case EnemyState.Chase: Move(); break;
            case EnemyState.Attack: Attack(); break;
        }

        // This second death check runs every frame. Destroy is deferred, so Die guards itself
        // with isDead to give the XP gain and drops once.
        if(health <= 0)
        {
            Die();
            print("Foi de vasco");
        }
    }
        
    protected void CheckHealth()
    {
        if (health <= 0)
            Die();
    }

    protected virtual void Patrol()
    {
        // A failed search leaves walkPointSet false for a retry next frame. Coming within 1 unit
        // of the point, measured in 3D, clears it so a new point is picked.
        if (!walkPointSet) SearchWalkPoint();
        if (walkPointSet && agent.isOnNavMesh) agent.SetDestination(walkPoint);
        if ((transform.position - walkPoint).magnitude < 1f) walkPointSet = false;
        
    }

    protected virtual void SearchWalkPoint()
    {
        // walkPointRange is 0 unless a subclass sets it, and then the point falls on the enemy's
        // own position.
        float randZ = Random.Range(-walkPointRange, walkPointRange);
        float randX = Random.Range(-walkPointRange, walkPointRange);
        walkPoint = new Vector3(transform.position.x + randX, transform.position.y, transform.position.z + randZ);
        if (Physics.Raycast(walkPoint, -transform.up, 2f, whatIsGround))
            walkPointSet = true;
    }

    public virtual void Move()
    {
        if (agent.isOnNavMesh) agent.SetDestination(player.position);
    }

    public virtual void Attack()
    {
        // Será sobrescrito por cada inimigo específico
    }

    public virtual void TakeDamage(int amount)
    {
        // Health is not clamped and can fall below zero; the bar fill is health over maxHealth, so
        // 3 of 5 gives 0.6.
        health -= amount;
        Update_Health_Bar();
        Debug.Log($"{gameObject.name} levou {amount} de dano. Vida: {health}");
        // Shake and knockback run together and both write transform.position; each restores the
        // position it read when it started.
        StartCoroutine(FlashDamage());               //flash claro enquanto o inimigo toma dano
        StartCoroutine(Shake());
        StartCoroutine(ApplyKnockbackEffect());
        if (hitParticlePrefab != null)
        {
            Instantiate(hitParticlePrefab, transform.position + Vector3.up * 1f, Quaternion.identity);
        }
        if (health <= 0)
        {
            Die();
        }
    }

    protected virtual IEnumerator FlashDamage()
    {
        if (rend != null)
        {
            Color bright = new Color(1f, 1f, 0.7f); // Branco um pouco amarelado
            rend.material.color = bright;
            yield return new WaitForSeconds(0.05f);
            rend.material.color = originalColor;
        }
    }

    protected IEnumerator Shake( float intensity = 0.08f, float duration = 0.15f)
    {
        // Jitters only on the horizontal plane, up to intensity units, for duration seconds.
        Vector3 originalPos = transform.position;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            Vector3 offset = Random.insideUnitSphere * intensity;
            offset.y = 0f; // evita mexer no eixo vertical
            transform.position = originalPos + offset;

            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.position = originalPos;    //retorna pra posição original no final
    }

    protected IEnumerator ApplyKnockbackEffect()
    {
        // Without a player there is no direction to push from, so the knockback is skipped.
        if (player == null) yield break;

        // The agent is disabled while the position is moved by hand; it is turned back on only if
        // it was enabled to begin with.
        bool wasUsingNavMesh = agent.enabled;
        if (wasUsingNavMesh) agent.enabled = false;

        Vector3 originalPos = transform.position;
        Vector3 direction = (transform.position - player.position).normalized;
        // Pushes 0.6 units straight away from the player over 0.15 s, then snaps back to the
        // starting point.
        Vector3 targetPos = originalPos + direction * 0.6f;

        float elapsed = 0f;
        float duration = 0.15f;

        while (elapsed < duration)
        {
            transform.position = Vector3.Lerp(originalPos, targetPos, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.position = originalPos;

        if (wasUsingNavMesh) agent.enabled = true;
    }

    protected virtual void Die()
    {
        if (isDead) return;
        isDead = true;

        Debug.Log($"{gameObject.name} morreu.");
        // XP goes to the shared Player_Manager instance, in the amount set in xpDrop.
        Player_Manager.instance.GainXP(xpDrop);
        DropMaterials();
        if (deathExplosionPrefab != null)
        {
            Instantiate(deathExplosionPrefab, transform.position, Quaternion.identity);
        }

        Destroy(gameObject);
    }

    void DropMaterials()
    {
        // Each material prefab is spawned at the enemy's position as many times as its paired
        // quantity.
        for (int i = 0; i < materialDrops.Length; i++)
        {
            for (int j = 0; j < dropQuantities[i]; j++)
            {
                Instantiate(materialDrops[i], transform.position, Quaternion.identity);
            }
        }
    }

    public void Update_Health_Bar()
    {
        // Casting to float avoids integer division: 3/5 would give 0, while 3f/5 gives 0.6.
        health_Bar.fillAmount = (float)health / maxHealth;
    }
}
