/*
 * An enemy that chases the player on a NavMesh and attacks with a charged dash: the agent and
 * physics are switched off, a half-second charge plays, then the body is moved along a straight
 * line past the player. Start overrides the inherited combat and range values, and Move, Attack
 * and Update override the base class's hooks. While isDashing is set, trigger contact with the
 * player deals damage and an impulse knockback, limited by the inherited hit cooldown. The head
 * turns on its own, toward the player while chasing or attacking and along the agent's velocity
 * otherwise.
 */
using System.Collections;
using UnityEngine;

public class Enemy_Spider : Enemy_Manager
{
    [Header("🎯 Cabeça Visual (Gira para olhar o player)")]
    [SerializeField] private Transform headTransform;

    [Header("📏 Configurações Específicas do Spider")]
    [SerializeField] private float customWalkPointRange = 5f;
    [SerializeField] private float customSightRange = 15f;
    [SerializeField] private float customAttackRange = 10f;
    [SerializeField] private float dashBuffer = 3f;
    [SerializeField] private float headTurnSpeed = 5f;

    [Header("💨 Knockback")]
    public float knockbackForce = 5f;

    [Header("⚙️ Feedback Visual")]
    [SerializeField] private TrailRenderer dashTrail;
    [SerializeField] private GameObject chargingEffect;

    protected override void Start()
    {
        base.Start();

        // These values are set after base.Start, so they replace whatever the base or the
        // Inspector gave. The range fields are copied from this class's own serialized fields.
        damage = 1;
        attackCooldown = 2f;
        attackDashForce = 30f;
        attackDashDuration = 0.25f;

        walkPointRange = customWalkPointRange;
        sightRange = customSightRange;
        attackRange = customAttackRange;

        if (dashTrail != null)
            dashTrail.emitting = false;

        if (chargingEffect != null)
            chargingEffect.SetActive(false);
    }

    public override void Move()
    {
        if (agent.isOnNavMesh && player != null)
        {
            // The spider chases at 1.5 times the base speed, so a speed of 4 becomes 6.
            agent.speed = speed * 1.5f;
            agent.SetDestination(player.position);

            RotateHeadTowards(player.position);
        }
    }

    public override void Attack()
    {
        // canAttack stays false until the cooldown at the end of DashAttack, so this guard keeps a
        // second dash from starting while one is still running.
        if (!canAttack || isDashing) return;
        StartCoroutine(DashAttack());
    }

    private IEnumerator DashAttack()
    {
        canAttack = false;
        agent.isStopped = true;
        // The agent is stopped and disabled and the body is made kinematic, so neither pathing nor
        // physics moves the spider during the charge.
        agent.enabled = false;

        rb.linearVelocity = Vector3.zero;
        rb.isKinematic = true;

        RotateHeadTowards(player.position);

        if (chargingEffect != null)
            chargingEffect.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        if (chargingEffect != null)
            chargingEffect.SetActive(false);

        // The direction is taken after the charge, so the dash aims at where the player is at that
        // moment, not where they stood when the attack began.
        Vector3 dashDirection = (player.position - transform.position).normalized;
        // The dash overshoots by a fixed amount: it covers attackRange plus dashBuffer, for
        // example 10 + 3 = 13 units, however close the player is.
        float fullDashDistance = attackRange + dashBuffer;
        Vector3 dashTarget = transform.position + dashDirection * fullDashDistance;

        isDashing = true;

        if (dashTrail != null)
            dashTrail.emitting = true;

        rb.isKinematic = false;

        float elapsed = 0f;
        Vector3 startPosition = transform.position;

        while (elapsed < attackDashDuration)
        {
            // The position is interpolated by the fraction of attackDashDuration that has elapsed,
            // so the dash spans the line in about that time. The fraction stays below 1 inside the
            // loop.
            rb.MovePosition(Vector3.Lerp(startPosition, dashTarget, elapsed / attackDashDuration));
            elapsed += Time.deltaTime;
            yield return null;
        }

        rb.linearVelocity = Vector3.zero;
        rb.isKinematic = true;
        isDashing = false;

        if (dashTrail != null)
            dashTrail.emitting = false;

        // Re-enabling the agent and clearing its path hands movement back to Move. canAttack is
        // restored only after the cooldown wait below.
        agent.enabled = true;
        agent.isStopped = false;
        agent.ResetPath();

        yield return new WaitForSeconds(attackCooldown);
        canAttack = true;
    }

    private void RotateHeadTowards(Vector3 targetPosition)
    {
        if (headTransform == null) return;

        Vector3 direction = (targetPosition - headTransform.position).normalized;
        // y is zeroed after normalizing, so a target above or below the head shortens the vector.
        // The 0.01 squared threshold then skips targets almost straight above or below.
        direction.y = 0f;

        if (direction.sqrMagnitude > 0.01f)
        {
            Quaternion lookRotation = Quaternion.LookRotation(direction);
            Quaternion currentRotation = headTransform.rotation;

            // Only yaw is blended, by Time.deltaTime * headTurnSpeed of the remaining angle each
            // frame (about 0.083 at speed 5 and 60 fps), so the head eases around. LerpAngle takes
            // the short way across 0/360.
            Quaternion smoothed = Quaternion.Euler(
                currentRotation.eulerAngles.x,
                Mathf.LerpAngle(currentRotation.eulerAngles.y, lookRotation.eulerAngles.y, Time.deltaTime * headTurnSpeed),
                currentRotation.eulerAngles.z
            );

            headTransform.rotation = smoothed;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isDashing) return;

        if (other.CompareTag("Player"))
        {
            // lastHitTime and hitCooldown are inherited, so this limits repeated hits both within
            // one dash and across dashes.
            if (Time.time - lastHitTime >= hitCooldown)
            {
                lastHitTime = Time.time;
                // Damage goes through the Player_Manager.instance singleton, not through a
                // component on the collider.
                Player_Manager.instance.TakeDamage(damage);

                Rigidbody playerRb = other.GetComponent<Rigidbody>();
                if (playerRb != null)
                {
                    Vector3 knockbackDir = (other.transform.position - transform.position).normalized;
                    playerRb.AddForce(knockbackDir * knockbackForce, ForceMode.Impulse);
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // In Chase and Attack the head tracks the player. In other states it faces the agent's
        // direction of travel, and a stopped agent leaves the head where it was.
        if (currentState == EnemyState.Chase || currentState == EnemyState.Attack)
        {
            RotateHeadTowards(player.position);
        }
        else
        {
            Vector3 direction = agent.velocity.normalized;
            if (direction.sqrMagnitude > 0.01f)
            {
                RotateHeadTowards(transform.position + direction);
            }
        }
    }
}
