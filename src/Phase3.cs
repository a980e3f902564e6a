/*
 * Runs the boss's third phase. After a 5 s invulnerable intro, the boss repeatedly dashes between
 * random phase3DashWaypoints with Body knockback and starts a SpawningState after each dash.
 * Update launches a new PerformDash whenever the cycle has started and no dash is running;
 * boss.isDashing is the only lock between dashes. After phase3TotalDashes finished dashes the
 * shared OverheatState is entered. While it reports IsActive, Update forwards to it instead of
 * dashing.
 */
using System.Collections;
using UnityEngine;

public class Phase3
{
    private readonly ChaosPrinterBoss boss;
    private bool isActive = false;
    /// <summary>
    /// Counts finished dashes toward phase3TotalDashes. It is reset only by StartDashCycle.
    /// </summary>
    private int dashCount = 0;
    private int currentWaypointIndex = 0;
    private OverheatState overheatState;
    /// <summary>
    /// Nothing in this class clears it once set, so dashing resumes in the first Update after an
    /// overheat stops reporting IsActive.
    /// </summary>
    private bool isCycleStarted = false;

    public Phase3(ChaosPrinterBoss boss)
    {
        this.boss = boss;
        // Built once with this Phase3 and the phase-3 duration, and reused for every overheat.
        overheatState = new OverheatState(boss, boss.phase3OverheatDuration, boss.overheatSmokeEffectPrefab, this);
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

        // Ataque só se não estiver dashando ainda, e só depois da pausa de entrada
        if (isCycleStarted && !boss.isDashing)
        {
            // PerformDash sets boss.isDashing before its first yield, so the next frame already
            // sees a dash in progress.
            boss.StartCoroutine(PerformDash());
        }
    }
    private void Enter()
    {
        if (isActive) return;

        isActive = true;
        boss.SetInvulnerable(true);
        boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.DangerFace);
        boss.StartCoroutine(DelayedStart());
        Debug.Log("🟣 [Phase3] Entrando na Fase 3");
    }
    private IEnumerator DelayedStart()
    {
        // The boss is invulnerable during this intro pause, and Update starts no dash before
        // StartDashCycle below.
        yield return new WaitForSeconds(5f); // 👈 pausa de 5 segundos
        boss.SetInvulnerable(false);
        StartDashCycle();
    }

    private void Exit()
    {
        isActive = false;
        Debug.Log("❌ [Phase3] Encerrada");
    }

    public void StartDashCycle()
    {
        isCycleStarted = true;
        dashCount = 0;
        currentWaypointIndex = Random.Range(0, boss.phase3DashWaypoints.Length);
    }

    private IEnumerator PerformDash()
    {

        // With the Body source, BossBarrierHitbox, which acts only on Shield, ignores this dash.
        boss.currentKnockbackSource = ChaosPrinterBoss.KnockbackSource.Body;
        boss.hasHitPlayerThisDash = false;
        boss.isDashing = true;

        boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.AngryFace);

        // Seleciona ponto de destino válido (evita repetir o mesmo próximo)
        Transform target;
        int maxAttempts = 10;
        // Makes up to 10 random picks and rejects waypoints closer than 2 units to the boss; the
        // same far waypoint may come up again. If all 10 fail, the check below abandons the dash
        // and the next Update tries again.
        do
        {
            currentWaypointIndex = Random.Range(0, boss.phase3DashWaypoints.Length);
            target = boss.phase3DashWaypoints[currentWaypointIndex];
            maxAttempts--;
        } while (Vector3.Distance(boss.transform.position, target.position) < 2f && maxAttempts > 0);

        Vector3 start = boss.transform.position;
        Vector3 end = target.position;

        if (Vector3.Distance(start, end) < 2f)
        {
            Debug.LogWarning("⚠️ Dash ignorado por waypoint inválido.");
            boss.isDashing = false;
            yield break;
        }

        boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.DangerFace);

        // 🔄 Rotaciona o boss 180° em relação ao ponto de destino logo antes do tremor
        Vector3 direction = (end - start).normalized;
        // Unlike Phase2, the turn is instant and the direction keeps its vertical part, so a
        // waypoint higher or lower pitches the boss.
        Quaternion lookRotation = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180f, 0f);
        boss.transform.rotation = lookRotation;

        Vector3 originalEuler = boss.bossVisualTransform.localEulerAngles;
        Vector3 empinadaEuler = originalEuler + new Vector3(20f, 0f, 0f);  // empinar pra trás
        Vector3 freadaEuler = originalEuler + new Vector3(-25f, 0f, 0f);     // inclinar pra frente
        Vector3 originalPos = boss.transform.position;

        // Same 0.4 s wind-up as Phase2: a 20° back-tilt and up to 0.07 units of horizontal jitter.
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

        boss.bossVisualTransform.localEulerAngles = empinadaEuler;
        boss.transform.position = originalPos;

        yield return new WaitForSeconds(0.1f);

        boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.AngryFace);

        float dashElapsed = 0f;
        float trailTimer = 0f;
        float duration = boss.dashDuration;

        // Executa o dash rápido
        while (dashElapsed < duration)
        {
            // Same ease-in as Phase2: half the time covers a quarter of the way.
            float t = dashElapsed / duration;
            t = t * t;

            Vector3 pos = Vector3.Lerp(start, end, t);
            boss.transform.position = pos;

            trailTimer += Time.deltaTime;
            // A trail every 0.035 s, placed by boss.SpawnDashTrail with the dash direction. The
            // prefab null check still gates it.
            if (trailTimer >= 0.035f)
            {
                trailTimer = 0f;
                if (boss.dashDamageTrailPrefab != null)
                {
                    boss.SpawnDashTrail(boss.transform.position, direction);
                }
            }

            // The brake tilt starts at 80% of dashDuration, a fraction here unlike Phase2's fixed
            // 0.8 s. For example, a 0.5 s dash tilts from 0.4 s to 0.5 s.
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

        // The rest of the coroutine has no yield and runs in this same frame, so it finishes
        // before Update can see the cleared flag and start the next dash.
        boss.isDashing = false;

        // Spawna inimigos após o dash (fora da Phase1, usando classe avulsa)
        var spawnManager = new SpawningState(boss, null);
        spawnManager.StartSpawning(); // dispara e não escuta evento

        dashCount++;

        // For example, with phase3TotalDashes 3, the third finished dash enters overheat.
        // Abandoned dashes exit before dashCount++ and do not count.
        if (dashCount >= boss.phase3TotalDashes)
        {
            Debug.Log("🔥 [Phase3] Entrando em estado Overheat");

            boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.StunFace);

            overheatState.Enter();
        }
    }




}
