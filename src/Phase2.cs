/*
 * Drives the boss's second phase, in which the shielded boss keeps away from the player and waves
 * of enemies must be cleared to open it up. Update turns the boss toward the player, flees when
 * the player is inside safeDistanceFromPlayer, and starts DashToCenter when a wall lies ahead.
 * SpawnEnemiesPhase2 runs the cycle: six spawns, a wait until all enemies die, and five vulnerable
 * seconds with the agent slowed to a stop. Then the shield returns and the coroutine starts itself
 * again. The isDashing and canMove flags, plus boss.isVulnerable, keep Update from steering the
 * agent during a dash or the vulnerable window.
 */
using System.Collections;
using UnityEngine;

public class Phase2
{
    private readonly ChaosPrinterBoss boss;
    /// <summary>
    /// Set synchronously when DashToCenter starts, so later frames skip the steering and wall check
    /// until the dash ends. boss.isDashing mirrors it for BossBarrierHitbox.
    /// </summary>
    private bool isDashing = false;
    private bool isActive = false;
    private Coroutine spawnCoroutine;
    private Coroutine slowDownRoutine;

    /// <summary>
    /// Cleared for the vulnerable window in SpawnEnemiesPhase2 and set again when the shield
    /// returns.
    /// </summary>
    private bool canMove = true; // ← velocidade controlável

    public Phase2(ChaosPrinterBoss boss)
    {
        this.boss = boss;
    }

    public void SetActive(bool active)
    {
        if (active)
            Enter();
        else
            Exit();
    }

    public void Update()
    {
       
        // Any blocking condition stops the agent instead of just skipping the frame, so a
        // destination set earlier is not followed. The isOnNavMesh test also covers the dash, when
        // the agent is disabled and reports false.
        if (!isActive || isDashing || boss.player == null || !boss.NavMeshAgent.isOnNavMesh || boss.isVulnerable || !canMove)
        {
            if (boss.NavMeshAgent.enabled && boss.NavMeshAgent.isOnNavMesh)
            {
                boss.NavMeshAgent.isStopped = true;
            }
            return;
        }

        float distanceToPlayer = Vector3.Distance(boss.transform.position, boss.player.position);

        // Rotação visual suave
        Vector3 direction = (boss.player.position - boss.frontTransform.position);
        direction.y = 0f;
        // The 180° yaw makes forward point away from the player: a player due east turns the
        // boss's forward toward the west. Slerp by deltaTime times a rate takes a fraction of the
        // remaining angle each frame. At 60 fps, rate 10 gives about 17% for frontTransform, so
        // the visual leads the slower body at rate 3.
        if (direction.sqrMagnitude > 0.01f)
        {
            Quaternion lookRotation = Quaternion.LookRotation(direction.normalized) * Quaternion.Euler(0f, 180f, 0f);
            boss.frontTransform.rotation = Quaternion.Slerp(boss.frontTransform.rotation, lookRotation, Time.deltaTime * 10f);

            // Rotação lógica constante (baseada só no direção, não distância)
            boss.transform.rotation = Quaternion.Slerp(boss.transform.rotation, lookRotation, Time.deltaTime * 3f); // valor ajustável
        }

        // Flee step: the target is circleDistance along the away direction, at the boss's own
        // height. For example, boss at the origin, player at (3,0,0) and circleDistance 4 give
        // (-4,0,0). Outside the safe distance the agent just stands.
        if (distanceToPlayer < boss.safeDistanceFromPlayer)
        {
            Vector3 awayDirection = (boss.transform.position - boss.player.position).normalized;
            Vector3 targetPosition = boss.transform.position + awayDirection * boss.circleDistance;
            targetPosition.y = boss.transform.position.y;

            boss.NavMeshAgent.speed = boss.chaseSpeed; // ← sem override de velocidade
            if (boss.NavMeshAgent.enabled && boss.NavMeshAgent.isOnNavMesh)
            {
                boss.NavMeshAgent.isStopped = false;
                boss.NavMeshAgent.SetDestination(targetPosition);
            }
        }
        else
        {
            if (boss.NavMeshAgent.enabled && boss.NavMeshAgent.isOnNavMesh)
            {
                boss.NavMeshAgent.isStopped = true;
            }
        }

        // Because forward points away from the player, this ray looks along the flee path. A wall
        // on wallLayer within wallCheckRadius sends the boss dashing to the map centre.
        if (Physics.Raycast(boss.transform.position, boss.transform.forward, out RaycastHit hit, boss.wallCheckRadius, boss.wallLayer))
        {
            Debug.DrawRay(boss.transform.position, boss.transform.forward * boss.wallCheckRadius, Color.red, 0.3f);

            if (!isDashing)
            {
                // DashToCenter sets isDashing before its first yield, so StartCoroutine returns
                // with the flag already set and the next frames cannot start a second dash.
                boss.StartCoroutine(DashToCenter());

            }
        }

     
    }

    private void Enter()
    {
        if (isActive) return;

        isActive = true;
        Debug.Log("🔵 [Phase2] Entrando");

        // Invulnerable plus the Shield source is the combination BossBarrierHitbox needs to knock
        // the player back during a dash.
        boss.SetInvulnerable(true);
        boss.currentKnockbackSource = ChaosPrinterBoss.KnockbackSource.Shield; // ← padrão da fase 2
        canMove = true;
        isDashing = false;

        // Enabled explicitly, since Phase1's Enter disables the agent.
        boss.NavMeshAgent.enabled = true;
        boss.NavMeshAgent.isStopped = false;
        boss.NavMeshAgent.speed = boss.chaseSpeed;

        // Stored so Exit can stop the cycle. SpawnEnemiesPhase2 overwrites it each time it
        // restarts itself.
        spawnCoroutine = boss.StartCoroutine(SpawnEnemiesPhase2());
    }

    private void Exit()
    {
        if (!isActive) return;

        isActive = false;
        Debug.Log("🔚 [Phase2] Saindo da Phase 2");

        if (spawnCoroutine != null)
        {
            boss.StopCoroutine(spawnCoroutine);
            spawnCoroutine = null;
        }

        if (slowDownRoutine != null)
        {
            boss.StopCoroutine(slowDownRoutine);
            slowDownRoutine = null;
        }

        if (boss.NavMeshAgent.enabled && boss.NavMeshAgent.isOnNavMesh)
        {
            boss.NavMeshAgent.isStopped = true;
        }
    }

    private IEnumerator SpawnEnemiesPhase2()
    {
        Debug.Log("🧬 [Phase2] Spawning inimigos da fase 2...");

        // Runs at the start of every cycle, including each self-restart.
        boss.KillAllEnemies();

        int quantidade = 6;

        // Spawn point and prefab are picked independently at random, with repeats allowed. A null
        // pick is skipped without the 0.3 s wait, so a wave can hold fewer than six enemies. Six
        // good spawns take about 1.8 s.
        for (int i = 0; i < quantidade; i++)
        {
            if (!isActive) yield break;

            Transform spawnPoint = boss.spawnPoints[Random.Range(0, boss.spawnPoints.Length)];
            GameObject prefab = boss.enemyPrefabs[Random.Range(0, boss.enemyPrefabs.Length)];

            if (spawnPoint == null || prefab == null)
            {
                Debug.LogWarning("⚠️ Ponto de spawn ou prefab nulo.");
                continue;
            }

            GameObject instance = GameObject.Instantiate(prefab, spawnPoint.position, Quaternion.identity);
            boss.currentEnemies.Add(instance);

            yield return new WaitForSeconds(0.3f);
        }

        Debug.Log("✅ Inimigos da fase 2 spawnados. Aguardando morte...");

        // Polls every 0.5 s. Leaving the phase ends both the wait and the coroutine.
        while (isActive && !boss.AllEnemiesDefeated())
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (!isActive) yield break;

        Debug.Log("☠️ Todos inimigos da fase 2 derrotados. Boss agora vulnerável por 5s.");

        // Opens the vulnerable window. With canMove false, Update keeps the agent stopped while
        // SlowDownAndStop ramps its speed down.
        boss.SetInvulnerable(false);
        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.StunFace);
        canMove = false;
        slowDownRoutine = boss.StartCoroutine(SlowDownAndStop());

        float timer = 0f;
        float vulnerableTime = 5f;

        // Counted frame by frame with Time.deltaTime, so a zero time scale pauses the window as
        // well.
        while (timer < vulnerableTime)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        if (!isActive) yield break;

        Debug.Log("🛡️ Reativando escudo e reiniciando ciclo da fase 2...");

        // Shield back on and movement allowed again. The speed reset matters because
        // SlowDownAndStop left the speed at 0.
        boss.SetInvulnerable(true);
        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.ScareFace);
        canMove = true;

        if (boss.NavMeshAgent.enabled && boss.NavMeshAgent.isOnNavMesh)
        {
            boss.NavMeshAgent.isStopped = false;
            boss.NavMeshAgent.speed = boss.chaseSpeed;
        }

        // 🔁 Reinicia a fase 2 sem resetar o estado
        spawnCoroutine = boss.StartCoroutine(SpawnEnemiesPhase2());
    }

    private IEnumerator SlowDownAndStop()
    {
        float startSpeed = boss.NavMeshAgent.speed;
        float duration = 1f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            // Linear ramp from the current speed to 0 over one second: a start speed of 6 is 3 at
            // 0.5 s. The last loop frame keeps t below 1, so the lines after the loop set exactly
            // 0.
            float t = elapsed / duration;
            boss.NavMeshAgent.speed = Mathf.Lerp(startSpeed, 0f, t);
            elapsed += Time.deltaTime;
            yield return null;
        }

        boss.NavMeshAgent.speed = 0f;
        boss.NavMeshAgent.isStopped = true;
        Debug.Log("🛑 Boss parou por estar vulnerável.");
    }

    private IEnumerator DashToCenter()
    {
        Debug.Log("🚀 Iniciando Dash para o centro...");
        // Both dash flags and the hit marker are set before the first yield. The boss-side ones
        // are what BossBarrierHitbox reads.
        isDashing = true;
        boss.hasHitPlayerThisDash = false;
        boss.isDashing = true;

        if (boss.NavMeshAgent.enabled && boss.NavMeshAgent.isOnNavMesh)
            boss.NavMeshAgent.isStopped = true;

        // With the agent disabled, the coroutine moves the transform directly and the agent does
        // not drive it as well.
        boss.NavMeshAgent.enabled = false;

        // 🔁 Rotaciona em direção ao centro antes do tremor
        Vector3 direction = (boss.centerOfMap.position - boss.transform.position);
        direction.y = 0f;
        if (direction.sqrMagnitude > 0.01f)
        {
            Quaternion targetRot = Quaternion.LookRotation(direction.normalized) * Quaternion.Euler(0f, 180f, 0f);
            float rotateTime = 0.3f;
            float elapsed = 0f;

            // Each frame slerps from the already-turned rotation by elapsed/0.3, so the turn
            // closes faster than linear before the final snap. The 180° yaw again points forward
            // away from the centre.
            while (elapsed < rotateTime)
            {
                boss.transform.rotation = Quaternion.Slerp(boss.transform.rotation, targetRot, elapsed / rotateTime);
                elapsed += Time.deltaTime;
                yield return null;
            }

            boss.transform.rotation = targetRot;
        }

        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.DangerFace);

        // 🎯 Posição visual
        Vector3 originalEuler = boss.bossVisualTransform.localEulerAngles;
        Vector3 empinadaEuler = originalEuler + new Vector3(20f, 0f, 0f);
        Vector3 freadaEuler = originalEuler + new Vector3(-25f, 0f, 0f);
        Vector3 originalPos = boss.transform.position;

        // Wind-up over 0.4 s: the visual tilts back 20° on local X while the root jitters up to
        // 0.07 units horizontally around its start. Afterwards both are reset to exact values.
        float tremorTime = 0.4f;
        float tremorElapsed = 0f;

        while (tremorElapsed < tremorTime)
        {
            boss.bossVisualTransform.localEulerAngles = Vector3.Lerp(originalEuler, empinadaEuler, tremorElapsed / tremorTime);
            Vector3 tremor = Random.insideUnitSphere * 0.07f;
            tremor.y = 0f;
            boss.transform.position = originalPos + tremor;

            tremorElapsed += Time.deltaTime;
            yield return null;
        }

        boss.transform.position = originalPos;
        boss.bossVisualTransform.localEulerAngles = empinadaEuler;

        yield return new WaitForSeconds(0.1f);

        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.AngryFace);


        // The dash starts from the restored position and ends at centerOfMap as read at this
        // moment.
        Vector3 start = boss.transform.position;
        Vector3 end = boss.centerOfMap.position;
        float dashElapsed = 0f;
        float trailSpawnTimer = 0f;
        float freadaStart = 0.8f;

        while (dashElapsed < boss.dashDuration)
        {
            float t = dashElapsed / boss.dashDuration;
            // Squared time eases in: a quarter of the dash time covers 1/16 of the distance, and
            // half the time covers 1/4.
            t = t * t; // ease in

            Vector3 currentPos = Vector3.Lerp(start, end, t);
            boss.transform.position = currentPos;

            trailSpawnTimer += Time.deltaTime;
            // Every dashTrailSpawnInterval seconds, a trail object is dropped at the current
            // position, facing back from the centre, and destroyed after dashTrailDuration.
            if (trailSpawnTimer >= boss.dashTrailSpawnInterval)
            {
                trailSpawnTimer = 0f;
                if (boss.dashDamageTrailPrefab != null)
                {
                    GameObject trail = GameObject.Instantiate(boss.dashDamageTrailPrefab, currentPos, Quaternion.identity);
                    trail.transform.forward = (boss.transform.position - boss.centerOfMap.position).normalized;
                    GameObject.Destroy(trail, boss.dashTrailDuration);
                }
            }

            // Here freadaStart is in seconds, not a fraction. With dashDuration 1.2, the tilt
            // swings from +20° to -25° between 0.8 s and 1.2 s and is halfway at 1.0 s. A
            // dashDuration of 0.8 or less never tilts.
            if (dashElapsed >= freadaStart)
            {
                float freadaT = Mathf.InverseLerp(freadaStart, boss.dashDuration, dashElapsed);
                boss.bossVisualTransform.localEulerAngles = Vector3.Lerp(empinadaEuler, freadaEuler, freadaT);
            }

            dashElapsed += Time.deltaTime;
            yield return null;
        }

        // The loop exits before t reaches 1, so the end position and the original tilt are set
        // exactly here.
        boss.transform.position = end;
        boss.bossVisualTransform.localEulerAngles = originalEuler;

        yield return new WaitForSeconds(0.1f);

        // The isOnNavMesh test guards the isStopped write, which needs the agent placed on a
        // NavMesh.
        boss.NavMeshAgent.enabled = true;
        if (boss.NavMeshAgent.isOnNavMesh)
            boss.NavMeshAgent.isStopped = false;
        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.ScareFace);
        isDashing = false;
        boss.isDashing = false;
        boss.hasHitPlayerThisDash = false;

        Debug.Log("✅ Dash completo!");
    }

}
