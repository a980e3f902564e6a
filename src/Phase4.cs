/*
 * Runs the boss's fourth phase as escalating dash cycles. After a 5 s invulnerable intro,
 * StartDashCycle readies a cycle. Update then launches PerformDashCycle, which runs
 * currentDashesPerCycle dashes back to back through PerformSingleDash, each followed by
 * currentEnemyCount spawning sequences, and finally enters the OverheatState. Each cycle raises
 * both counts by one.
 */
using System.Collections;
using UnityEngine;

public class Phase4
{
    private readonly ChaosPrinterBoss boss;
    private bool isActive = false;
    /// <summary>
    /// Counts dashes in the current cycle, including ones abandoned for lack of a valid waypoint.
    /// StartDashCycle resets it.
    /// </summary>
    private int dashCount = 0;
    private int currentWaypointIndex = 0;
    private OverheatState overheatState;
    private bool isCycleReady = false;

    // Controle para multiplicação
    private int currentDashesPerCycle = 1;  // começa 1 dash
    /// <summary>
    /// Both grow by one after each cycle. Cycle 1 is 1 dash with 4 spawn calls; cycle 3 is 3 dashes
    /// with 6 each, 18 in total.
    /// </summary>
    private int currentEnemyCount = 4;      // começa 4 inimigos

    public Phase4(ChaosPrinterBoss boss)
    {
        this.boss = boss;
        // This overload also takes overheatExplosionPrefab, which Phase3 does not pass.
        overheatState = new OverheatState(boss, boss.phase4OverheatDuration, boss.overheatSmokeEffectPrefab, boss.overheatExplosionPrefab, this);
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
        if (!isActive) return;



        if (overheatState != null && overheatState.IsActive)
        {
            overheatState.Update();
            return;
        }

        if (isCycleReady && !boss.isDashing)
        {
            // PerformDashCycle runs several dashes. boss.isDashing goes false between them, so a
            // cycle starts only once StartDashCycle has readied it, after the intro or an overheat.
            isCycleReady = false;
            boss.StartCoroutine(PerformDashCycle());
        }
    }

    private void Enter()
    {
        if (isActive) return;

        isActive = true;
        // The boss stays invulnerable until DelayedStart's 5 s pause ends. Unlike Phase3, the face
        // is not changed here.
        boss.SetInvulnerable(true);
       


        boss.StartCoroutine(DelayedStart());

        Debug.Log("🔴 [Phase4] Iniciada");
    }
    private IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(5f);
        boss.SetInvulnerable(false);
        StartDashCycle();
    }


    private void Exit()
    {
        isActive = false;
    }

    public void StartDashCycle()
    {
        isCycleReady = true;
        dashCount = 0;
        currentWaypointIndex = Random.Range(0, boss.phase4DashWaypoints.Length);
    }

    private IEnumerator PerformDashCycle()
    {
        // Executa múltiplos dashes
        for (int i = 0; i < currentDashesPerCycle; i++)
        {
            // Yielding the nested coroutine waits for that dash, including its spawns, before the
            // next one starts. An abandoned dash returns at once and still counts.
            yield return boss.StartCoroutine(PerformSingleDash());
            dashCount++;
        }

        // Overheat ao final do ciclo
        Debug.Log($"⚡ [Phase4] Overheat! Dashes: {currentDashesPerCycle}, Inimigos: {currentEnemyCount}");
        // The counts are raised after overheat starts, so the log above reports the cycle just
        // run.
        overheatState.Enter();

        // Multiplica dificuldade
        currentDashesPerCycle += 1;      // +1 dash a cada ciclo
        currentEnemyCount += 1;          // +1 inimigo por dash também
    }

    private IEnumerator PerformSingleDash()
    {
        boss.isDashing = true;
        boss.hasHitPlayerThisDash = false;
        boss.currentKnockbackSource = ChaosPrinterBoss.KnockbackSource.Body;

        // Escolhe próximo waypoint válido
        Transform target;
        int maxAttempts = 10;
        do
        {
            // Same rejection loop as Phase3: up to 10 random picks, refusing any closer than 2
            // units. If none qualifies, the dash is abandoned with isDashing cleared.
            currentWaypointIndex = Random.Range(0, boss.phase4DashWaypoints.Length);
            target = boss.phase4DashWaypoints[currentWaypointIndex];
            maxAttempts--;
        } while (Vector3.Distance(boss.transform.position, target.position) < 2f && maxAttempts > 0);

        if (Vector3.Distance(boss.transform.position, target.position) < 2f)
        {
            boss.isDashing = false;
            yield break;
        }

        Vector3 start = boss.transform.position;
        Vector3 end = target.position;
        Vector3 direction = (end - start).normalized;

        if (direction != Vector3.zero)
        {
            // With the 2-unit minimum, direction cannot be zero here. The turn is instant, and the
            // 180° yaw points forward away from the target.
            boss.transform.rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180f, 0f);
        }

        Vector3 originalEuler = boss.bossVisualTransform.localEulerAngles;
        Vector3 empinadaEuler = originalEuler + new Vector3(20f, 0f, 0f);
        Vector3 freadaEuler = originalEuler + new Vector3(-25f, 0f, 0f);
        Vector3 originalPos = boss.transform.position;

        boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.DangerFace);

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

        boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.AngryFace);

        float dashElapsed = 0f;
        float duration = boss.dashDuration;
        float trailTimer = 0f;
        float trailFrequency = 0.035f;

        // Same eased dash as Phase3. The trail timer resets only when a trail is spawned, so with
        // no prefab nothing is placed.
        while (dashElapsed < duration)
        {
            float t = dashElapsed / duration;
            t = t * t;

            Vector3 pos = Vector3.Lerp(start, end, t);
            boss.transform.position = pos;

            trailTimer += Time.deltaTime;
            if (trailTimer >= trailFrequency && boss.dashDamageTrailPrefab != null)
            {
                trailTimer = 0f;
                boss.SpawnDashTrail(boss.transform.position, direction);
            }

            if (dashElapsed >= 0.8f * duration)
            {
                float freadaT = Mathf.InverseLerp(0.8f * duration, duration, dashElapsed);
                boss.bossVisualTransform.localEulerAngles = Vector3.Lerp(empinadaEuler, freadaEuler, freadaT);
            }

            dashElapsed += Time.deltaTime;
            yield return null;
        }

        boss.transform.position = end;
        boss.bossVisualTransform.localEulerAngles = originalEuler;

        // The spawns below run in this same frame, so PerformDashCycle moves to its next dash only
        // after they are started.
        boss.isDashing = false;

        Debug.Log($"🏁 Dash concluído até {currentWaypointIndex}");

        // Spawna inimigos: each call gets its own SpawningState, since StartSpawning stops the
        // sequence before it
        for (int i = 0; i < currentEnemyCount; i++)
        {
            // No callback is passed. The count follows currentEnemyCount: 4 calls in the first
            // cycle, 5 in the second.
            var spawnManager = new SpawningState(boss, null);
            spawnManager.StartSpawning();
        }
    }









}
