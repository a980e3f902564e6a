/*
 * Ranged enemy built on Enemy_Manager with its own Update. Outside attackRange it paths to the
 * player and turns toward its travel direction. Inside attackRange it stops, turns toward the
 * player and attacks. An attack is a coroutine that throws one saw from each launch point,
 * timeBetweenShots apart. It then waits until both saws report back through a callback before
 * moving again and starting the cooldown. A counter of saws in flight is the state shared between
 * the launches and that callback.
 */
using System.Collections;
using UnityEngine;


public class Enemy_Crang : Enemy_Manager
{
    [Header("📏 Configurações Específicas do Crang")]
    [SerializeField] private float customWalkPointRange = 10f;
    [SerializeField] private float customSightRange = 25f;
    [SerializeField] private float customAttackRange = 20f;

    [Header("🛞 Serra Bumerangue")]
    public GameObject serraPrefab;
    public Transform launchPoint1;
    public Transform launchPoint2;
    public float serraSpeed = 20f;
    [SerializeField] private float serraRangeBuffer = 5f;
    [SerializeField] private float timeBetweenShots = 1f;

    private float serraMaxDistance;
    private bool isAttacking = false;

    private int serrasAtivas = 0;

    protected override void Start()
    {
        // base.Start runs first so the player, agent and renderer are found before the inherited
        // ranges and stats are overwritten. serraMaxDistance is derived after attackRange is set;
        // with the defaults it is 20 + 5 = 25.
        base.Start();
        walkPointRange = customWalkPointRange;
        sightRange = customSightRange;
        attackRange = customAttackRange;
        serraMaxDistance = attackRange + serraRangeBuffer;
        health = 5;
        maxHealth = 5;
        damage = 2;
        attackCooldown = 3f;

        if (agent != null)
        {
            agent.updateRotation = true;
            agent.updatePosition = true;
        }
    }

    private void Update()
    {
        // player stays null when no object tagged Player existed at Start, and the Crang then does
        // nothing.
        if (player == null) return;

        float distanciaAteJogador = Vector3.Distance(transform.position, player.position);

        // Range is a straight distance to the player's transform, so sightRange plays no part in
        // this Update.
        if (distanciaAteJogador <= attackRange)
        {
            // Parar agente se ainda não estiver parado
            if (agent != null && !agent.isStopped)
            {
                agent.isStopped = true;
            }

            if (!isAttacking)
            {
                // Calcula a direção horizontal para o jogador
                Vector3 directionToPlayer = (player.position - transform.position).normalized;
                directionToPlayer.y = 0; // ignora altura para girar só no plano horizontal

                // Rotaciona suavemente para olhar na direção do jogador
                if (directionToPlayer != Vector3.zero)
                {
                    Quaternion lookRotation = Quaternion.LookRotation(directionToPlayer);
                    // RotateTowards caps turning at 360 degrees per second, for example 6 degrees
                    // per frame at 60 frames per second.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, 360f * Time.deltaTime);
                }
            }

            // Ataca se puder e não estiver atacando
            if (!isAttacking && canAttack)
            {
                Attack();
            }
        }
        else
        {
            // Fora do alcance de ataque, move-se para o jogador
            if (agent != null && !isAttacking)
            {
                // This branch is skipped while a volley is in progress, so the agent stays stopped
                // until the coroutine resumes it, even if the player leaves range.
                agent.isStopped = false;
                agent.SetDestination(player.position);

                // Atualiza rotação baseada na direção da velocidade do agente
                Vector3 moveDirection = agent.desiredVelocity.normalized;
                if (moveDirection != Vector3.zero)
                {
                    Quaternion lookRotation = Quaternion.LookRotation(moveDirection);
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, 360f * Time.deltaTime);
                }
            }
        }
    }





    public override void Attack()
    {
        // Repeats Update's checks so an outside caller cannot start a second volley; a missing
        // prefab or launch point makes the call do nothing.
        if (!canAttack || isAttacking || serraPrefab == null || launchPoint1 == null || launchPoint2 == null)
            return;

        StartCoroutine(LancarDuasSerras());
    }

    private IEnumerator LancarDuasSerras()
    {
        isAttacking = true;
        canAttack = false;

        if (agent != null)
        {
            agent.isStopped = true;
        }

        // Reset before the first throw so the wait loop counts only this volley's saws.
        serrasAtivas = 0;

        // Primeira serra
        AtirarSerra(launchPoint1);

        // Espera tempo entre tiros
        yield return new WaitForSeconds(timeBetweenShots);

        // Segunda serra
        AtirarSerra(launchPoint2);

        // Espera enquanto alguma serra estiver ativa
        while (serrasAtivas > 0)
        {
            // The volley holds here until both saws have called OnSerraVoltou.
            yield return null;
        }

        if (agent != null)
        {
            agent.isStopped = false;
        }

        isAttacking = false;

        // Cooldown do ataque
        yield return new WaitForSeconds(attackCooldown);
        // One full cycle is two throws, the saws' flight time, then attackCooldown (3 s as set in
        // Start) before the next attack may begin.
        canAttack = true;
    }

    private void AtirarSerra(Transform launchPoint)
    {
        // Aims 1.2 units above the player's pivot, using the player's position at the moment of
        // the throw.
        Vector3 targetPos = player.position + Vector3.up * 1.2f;
        Vector3 direcao = (targetPos - launchPoint.position).normalized;
        Quaternion rot = Quaternion.LookRotation(direcao);

        GameObject serraGO = Instantiate(serraPrefab, launchPoint.position, rot);
        SerraBumerangue serra = serraGO.GetComponent<SerraBumerangue>();
        // The saw is counted before it is initialised, and the volley waits for its return through
        // OnSerraVoltou.
        serrasAtivas++;

        if (serra != null)
        {
            serra.Inicializar(launchPoint.position, player, launchPoint, OnSerraVoltou, serraMaxDistance);
        }
    }

    private void OnSerraVoltou()
    {
        serrasAtivas--;
    }
}
