/*
 * Drives a standalone NavMesh enemy as a three-state machine rebuilt each frame from two sphere
 * checks against the player layer. The states are patrol to random ground points, chase the
 * player, or stand and dash at the player. Each state also tints the renderer, and a damage flash
 * suspends that tint for one second. Attacks are paced by an Invoke reset. The dash is a coroutine
 * that hands movement from the agent to the Rigidbody and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Enemy_Controller : MonoBehaviour
{
    public Transform player;
    public LayerMask whatIsGround, whatIsPlayer;

    [Header("Patrulha")]
    public Vector3 walkPoint;
    bool walkPointSet;
    public float walkPointRange;

    [Header("Atacando")]
    public float timeBetweenAttacks;
    bool alreadyAttacked;
    private bool isDashingToHit;
    private float lastHitTime;

    [Header("Status")]
    public float sightRange;
    [Header("Status")]
    public float attackRange;
    public bool playerInSightRange, playerInAttackRange;
    public float hitCooldown = 1f;
    public float attackDashForce = 5f;
    public float attackDashDuration = 0.2f;

    [Header("Componentes")]
    public NavMeshAgent agent;
    public Rigidbody rb;
    private Renderer enemyRenderer;
    private Color originalColor;
    private bool isFlashing;

    private void Awake()
    {
        // Finds the player by object name; if no object has that name, reading transform throws
        // and Awake stops here.
        player = GameObject.Find("Player").transform;
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        enemyRenderer = GetComponent<Renderer>();

        if (enemyRenderer != null)
        {
            // The colour cached here is what the patrol state and the end of a flash restore.
            originalColor = enemyRenderer.material.color;
        }
    }

    private void Start()
    {
        if (!agent.isOnNavMesh)
        {
            Debug.LogWarning("O inimigo não está sobre um NavMesh!", this.gameObject);
        }
    }

    private void Update()
    {
        playerInSightRange = Physics.CheckSphere(transform.position, sightRange, whatIsPlayer);
        playerInAttackRange = Physics.CheckSphere(transform.position, attackRange, whatIsPlayer);

        // State 0 means the player is in neither sphere, 1 in sight but not attack range, and 2 in
        // both. State -1 means in attack range but not sight, which can only happen when
        // attackRange exceeds sightRange; it matches no case, so the enemy neither moves nor
        // changes colour that frame.
        int state = !playerInSightRange && !playerInAttackRange ? 0 :
                    playerInSightRange && !playerInAttackRange ? 1 :
                    playerInSightRange && playerInAttackRange ? 2 : -1;



        // The state color is reapplied every frame, except while FlashBlack holds the black
        // flash.
        ChangeEnemyColor(state);

        switch (state)
        {
            case 0: Patroling(); break;
            case 1: ChasePlayer(); break;
            case 2: AttackPlayer(); break;
        }
    }

    private void Patroling()
    {
        // A failed search leaves walkPointSet false, so the next frame tries a fresh random point.
        if (!walkPointSet) SearchWalkPoint();

        if (walkPointSet)
        {
            agent.SetDestination(walkPoint);
        }


        // The distance is measured in 3D, so any height difference between the enemy and the
        // stored point counts toward the 1 unit threshold.
        Vector3 distanceToWalkPoint = transform.position - walkPoint;

        if (distanceToWalkPoint.magnitude < 1f)
        {
            walkPointSet = false;
        }
    }

    private void SearchWalkPoint()
    {
        // Offsets x and z by up to walkPointRange each way; for example, range 10 gives offsets in
        // -10..10. The point is kept only if a ray cast 2 units down from it hits the ground
        // layer.
        float randomZ = Random.Range(-walkPointRange, walkPointRange);
        float randomX = Random.Range(-walkPointRange, walkPointRange);

        walkPoint = new Vector3(transform.position.x + randomX, transform.position.y, transform.position.z + randomZ);
        if (Physics.Raycast(walkPoint, -transform.up, 2f, whatIsGround))
        {
            walkPointSet = true;
        }


    }

    private void ChasePlayer()
    {
        if (agent.isOnNavMesh)
        {
            agent.SetDestination(player.position);
        }


    }

    private void AttackPlayer()
    {
        if (agent.isOnNavMesh)
        {
            // Targeting its own position halts the agent in place while it turns to face the
            // player.
            agent.SetDestination(transform.position);
        }


        transform.LookAt(player);

        // alreadyAttacked stays true until ResetAttack fires timeBetweenAttacks seconds later, so
        // at most one dash starts per interval.
        if (!alreadyAttacked)
        {
            StartCoroutine(AttackDash());
            alreadyAttacked = true;
            Invoke(nameof(ResetAttack), timeBetweenAttacks);
        }
    }

    private IEnumerator AttackDash()
    {
        // Stopping the agent and making the body non-kinematic lets the Rigidbody velocity carry
        // the enemy during the dash; the end of the coroutine reverses both.
        agent.isStopped = true;        // NavMeshAgent para de controlar movimento
        rb.isKinematic = false;        // Liga física para dash

        Vector3 attackDirection = (player.position - transform.position).normalized;
        // The direction is taken once when the dash starts, so the dash does not steer after a
        // moving player.
        rb.linearVelocity = attackDirection * attackDashForce;

        isDashingToHit = true;

        // Dash dura attackDashDuration segundos
        yield return new WaitForSeconds(attackDashDuration);

        // Para o movimento
        rb.linearVelocity = Vector3.zero;
        rb.isKinematic = true;

        agent.isStopped = false;       // Retoma navegação com NavMesh
    }

    private void ResetAttack()
    {
        alreadyAttacked = false;
    }

    public void TakeDamageEffect()
    {
        if (enemyRenderer != null)
        {
            StartCoroutine(FlashBlack());
        }
    }

    private IEnumerator FlashBlack()
    {
        // While isFlashing is set, ChangeEnemyColor skips its per-frame tint, which would
        // otherwise replace the black on the next Update.
        isFlashing = true;
        enemyRenderer.material.color = Color.black;
        yield return new WaitForSeconds(1f);
        enemyRenderer.material.color = originalColor;
        isFlashing = false;
    }

    private void ChangeEnemyColor(int state)
    {
        if (enemyRenderer == null || isFlashing) return;

        switch (state)
        {
            // The state colour is written to the material every frame, even when the state has not
            // changed.
            case 0: enemyRenderer.material.color = originalColor; break;
            case 1: enemyRenderer.material.color = Color.yellow; break;
            case 2: enemyRenderer.material.color = Color.red; break;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sightRange);
    }
}
