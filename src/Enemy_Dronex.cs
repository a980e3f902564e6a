/*
 * Ranged drone built on Enemy_Manager. The base state switch calls Move while the player is in
 * sight but outside attack range, and Attack once the player is inside it. Move turns toward the
 * player and paths to it at normal speed. Attack fires a laser on a timer and holds still, or
 * backs away at reduced speed when the player comes within safeDistance. Each shot is a short
 * coroutine, so it can wait for the shoot animation before spawning the projectile.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class Enemy_Dronex : Enemy_Manager
{
    [Header("📏 Configurações Específicas do Dronex")]
    [SerializeField] private float customWalkPointRange = 15f;

    [SerializeField] private float customSightRange = 25f;

    [SerializeField] private float customAttackRange = 20f;

    [Tooltip("Distância mínima de segurança: se o jogador estiver mais perto que isso, o drone recua")]
    [SerializeField] private float safeDistance = 10f;

    [Tooltip("Multiplicador de velocidade quando recuando. Ex: 0.5 = metade da velocidade normal")]
    [SerializeField] private float retreatSpeedMultiplier = 0.5f;

    [Header("🔫 Tiro com Projetil")]
    [SerializeField] private GameObject laserPrefab;
    [SerializeField] private Transform shootPoint;
    [SerializeField] private float laserSpeed = 30f;
    [SerializeField] private float laserLife = 3f;
    [SerializeField] private float timeBetweenShots = 1.5f;

    private bool isAttacking = false;
    private float nextShotTime;
    private Animator anim;

    private float baseSpeed;

    protected override void Start()
    {
        base.Start();
        walkPointRange = customWalkPointRange;
        sightRange = customSightRange;
        attackRange = customAttackRange;
        health = maxHealth;

        // baseSpeed is captured here so Attack and Move can switch agent.speed between reduced and
        // normal.
        baseSpeed = speed;
        anim = GetComponentInChildren<Animator>();
    }

    public override void Attack()
    {
        // nextShotTime moves forward as soon as a shot begins, so shots start at most once every
        // timeBetweenShots seconds (1.5 s by default).
        if (Time.time >= nextShotTime && !isAttacking && player != null)
        {
            StartCoroutine(DispararProjetil());
        }

        // Movement is handled on every Attack call, including frames when no shot is fired.
        HandleAttackMovement();
    }

    private IEnumerator DispararProjetil()
    {
        isAttacking = true;
        nextShotTime = Time.time + timeBetweenShots;

        if (anim != null)
            anim.SetTrigger("Shoot");

        // Pequena espera para sincronizar com a animação
        yield return new WaitForSeconds(0.1f);

        // These references are checked again after the wait because they can change during those
        // 0.1 seconds.
        if (laserPrefab != null && shootPoint != null && player != null)
        {
            GameObject laser = Instantiate(laserPrefab, shootPoint.position, shootPoint.rotation);
            LaserProjectile proj = laser.GetComponent<LaserProjectile>();

            if (proj != null)
            {
                // Aims 1.2 units above the player's pivot, using the player's position after the
                // animation delay.
                Vector3 target = player.position + Vector3.up * 1.2f;
                Debug.DrawLine(shootPoint.position, target, Color.cyan, 2f);
                proj.Initialize(shootPoint.position, target, laserSpeed, laserLife);
            }
            else
            {
                Debug.LogError("❌ LaserProjectile não encontrado no prefab.");
            }
        }

        isAttacking = false;
    }

    private void HandleAttackMovement()
    {
        if (!agent.isOnNavMesh || player == null) return;

        float currentDistance = Vector3.Distance(transform.position, player.position);

        // Rotaciona o inimigo para sempre olhar para o player
        Vector3 directionToPlayer = (player.position - transform.position).normalized;
        directionToPlayer.y = 0f;
        if (directionToPlayer != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(directionToPlayer);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, 360f * Time.deltaTime);
        }

        // Mantém distância de segurança
        if (currentDistance <= safeDistance)
        {
            // Backs off along the flat direction away from the player, aiming 5 units past the
            // current position; with the default multiplier it moves at half speed.
            Vector3 retreatDir = -directionToPlayer;
            Vector3 retreatPosition = transform.position + retreatDir * 5f;

            // The reduced speed stays on the agent until Move sets baseSpeed again when the player
            // is beyond attackRange.
            agent.speed = baseSpeed * retreatSpeedMultiplier; // recua com velocidade reduzida
            agent.SetDestination(retreatPosition);
        }
        else
        {
            // Outside safeDistance the drone holds position by targeting its own spot.
            agent.SetDestination(transform.position); // fica parado atirando
        }
    }

    public override void Move()
    {
        if (!agent.isOnNavMesh || player == null) return;

        float distanceToPlayer = Vector3.Distance(transform.position, player.position);

        Vector3 directionToPlayer = (player.position - transform.position).normalized;
        directionToPlayer.y = 0f;
        if (directionToPlayer != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(directionToPlayer);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, 360f * Time.deltaTime);
        }

        // Se estiver fora do alcance, volta com velocidade normal
        if (distanceToPlayer > attackRange)
        {
            // Move sets no destination within attackRange by transform distance, which can differ
            // from the base class's collider-based sphere check.
            agent.speed = baseSpeed;
            agent.SetDestination(player.position);
        }
    }
}
