/*
 * Holds state objects for a boss fight; each acts on a shared ChaosPrinterBoss and runs its timed
 * steps as coroutines started on that boss. DeathState plays a one-shot fall-over sequence.
 * InvulnerableState owns a SpawningState, whose callback makes the boss vulnerable again once the
 * spawned enemies are gone. OverheatState stuns the boss for a fixed time while spawning
 * explosions, then restarts the dash cycle of the phase that built it. Callers must forward Update
 * every frame for the time and enemy checks in the last three to run.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

//DEATH STATE
public class DeathState
{
    private readonly ChaosPrinterBoss boss;
    private bool isActive;
    private bool hasFinalizado;

    public DeathState(ChaosPrinterBoss boss)
    {
        this.boss = boss;
    }

    /// <summary>
    /// True enters once; false only clears isActive, and a death coroutine already started keeps
    /// running.
    /// </summary>
    public void SetActive(bool active)
    {
        if (active) Enter();
        else Exit();
    }

    public void Update()
    {
    }

    /// <summary>
    /// The isActive guard means repeated activation starts just one death sequence. Turning off the
    /// agent stops it from moving the boss while the coroutine rotates it.
    /// </summary>
    private void Enter()
    {
        if (isActive) return;
        isActive = true;

        Debug.Log("☠️ [DeathState] Boss morreu, iniciando sequência final");

        boss.NavMeshAgent.enabled = false;
        boss.StartCoroutine(AnimacaoDeMorte());
    }

    private void Exit()
    {
        isActive = false;
    }

    /// <summary>
    /// Tilts the visual 20 degrees about local x over 0.6 s, then wobbles ±8 degrees about z for 1
    /// s. sin(elapsed*10) has a period near 0.63 s, so that is about 1.6 swings. Next it tips the
    /// whole boss over in 1 s, then adds smoke and opens the exit.
    /// </summary>
    private IEnumerator AnimacaoDeMorte()
    {
        hasFinalizado = true;

        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.DangerFace);

        Vector3 originalEuler = boss.bossVisualTransform.localEulerAngles;
        Vector3 empinadaEuler = originalEuler + new Vector3(20f, 0f, 0f);
        float empinadaDur = 0.6f;
        float elapsed = 0f;

        while (elapsed < empinadaDur)
        {
            boss.bossVisualTransform.localEulerAngles = Vector3.Lerp(originalEuler, empinadaEuler, elapsed / empinadaDur);
            elapsed += Time.deltaTime;
            yield return null;
        }
        boss.bossVisualTransform.localEulerAngles = empinadaEuler;

        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.ScareFace);

        float bambaleioDur = 1f;
        elapsed = 0f;
        float bambalAmplitude = 8f;

        while (elapsed < bambaleioDur)
        {
            float bambal = Mathf.Sin(elapsed * 10f) * bambalAmplitude;
            boss.bossVisualTransform.localEulerAngles = empinadaEuler + new Vector3(0, 0, bambal);
            elapsed += Time.deltaTime;
            yield return null;
        }

        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.DieFace);

        Quaternion initialRot = boss.transform.rotation;
        // Keeps the boss's yaw; -270 degrees about x is the same rotation as 90, laying the boss
        // on its side.
        Quaternion finalRot = Quaternion.Euler(-270, boss.transform.eulerAngles.y, 0);
        elapsed = 0f;
        float tombarDur = 1f;

        while (elapsed < tombarDur)
        {
            boss.transform.rotation = Quaternion.Slerp(initialRot, finalRot, elapsed / tombarDur);
            elapsed += Time.deltaTime;
            yield return null;
        }

        boss.transform.rotation = finalRot;

        if (boss.deathSmokeEffect != null && boss.smokePoint != null)
        {
            // Parented to the boss so the smoke follows it; it needs both the effect and the smoke
            // point to be set.
            GameObject fumacinha = UnityEngine.Object.Instantiate(boss.deathSmokeEffect, boss.smokePoint.position, Quaternion.identity);
            fumacinha.transform.SetParent(boss.transform);
        }

        if (boss.barreiraDeSaida != null)
        {
            boss.barreiraDeSaida.SetActive(false);
        }

        Debug.Log("✅ [DeathState] Finalização completa");
    }
}

//INVULNERABLE STATE
public class InvulnerableState
{
    private ChaosPrinterBoss boss;
    private BossStateMachine stateMachine;
    private SpawningState spawning;

    public InvulnerableState(ChaosPrinterBoss boss, BossStateMachine stateMachine)
    {
        this.boss = boss;
        this.stateMachine = stateMachine;        
    }

    /// <summary>
    /// The agent is enabled but stopped, so the boss stays registered on the NavMesh without
    /// walking. Each Enter builds a fresh SpawningState bound to OnEnemiesDefeated and starts its
    /// wave.
    /// </summary>
    public void Enter()
    {
        Debug.Log("🛡️ [InvulnerableState] Entrando");
        boss.SetInvulnerable(true);
        boss.NavMeshAgent.enabled = true; // ← Habilita NavMeshAgent
        boss.NavMeshAgent.isStopped = true; // ← Garante que o agente não se mova

        spawning = new SpawningState(boss, OnEnemiesDefeated);
        spawning.StartSpawning();

        Debug.Log("➡️ SpawningState iniciado dentro de InvulnerableState");
    }

    /// <summary>
    /// Forwarding is what lets SpawningState poll the enemy list; without it the boss never turns
    /// vulnerable.
    /// </summary>
    public void Update()
    {
        spawning?.Update();
    }

    /// <summary>
    /// Stops a wave still being spawned; invulnerability is left as it is.
    /// </summary>
    public void Exit()
    {
        Debug.Log("⏹️ [InvulnerableState] Saindo.");
        spawning?.CancelSpawning();
    }

    /// <summary>
    /// Runs once, after the whole wave has spawned and every enemy in currentEnemies is destroyed.
    /// Only vulnerability changes; the state itself stays entered.
    /// </summary>
    private void OnEnemiesDefeated()
    {
        Debug.Log("✅ [InvulnerableState] Inimigos derrotados, boss agora vulnerável.");
        boss.SetInvulnerable(false);
    }
}

//OVERHEAT STATE
public class OverheatState
{
    private ChaosPrinterBoss boss;
    private float duration;
    private GameObject smokeEffect;
    private GameObject explosionPrefab;

    private Phase3 phase3Ref;
    private Phase4 phase4Ref;

    private bool isActive;
    private float timer;
    private GameObject effectInstance;

    public bool IsActive => isActive;

    /// <summary>
    /// Phase 3 variant: no explosion prefab is stored, so the explosion loop runs but spawns
    /// nothing.
    /// </summary>
    public OverheatState(ChaosPrinterBoss boss, float duration, GameObject smokeEffect, Phase3 phase)
    {
        this.boss = boss;
        this.duration = duration;
        this.smokeEffect = smokeEffect;
        this.phase3Ref = phase;
    }

    public OverheatState(ChaosPrinterBoss boss, float duration, GameObject smokeEffect, GameObject explosionPrefab, Phase4 phase)
    {
        this.boss = boss;
        this.duration = duration;
        this.smokeEffect = smokeEffect;
        this.explosionPrefab = explosionPrefab;
        this.phase4Ref = phase;
    }

    /// <summary>
    /// Resets the timer, shows the stun face, makes the boss hittable and clears its dash flag. Any
    /// earlier smoke instance is destroyed first, so repeated overheats do not stack effects.
    /// </summary>
    public void Enter()
    {
        isActive = true;
        timer = 0f;
        boss.faceAnimator.SetFace(BossFaceAnimator.BossFaceState.StunFace);
        boss.SetInvulnerable(false);
        boss.isDashing = false;

        if (effectInstance != null)
            UnityEngine.Object.Destroy(effectInstance);

        if (smokeEffect != null)
        {
            Transform origem = boss.overheatSmokeOrigin != null ? boss.overheatSmokeOrigin : boss.transform;
            effectInstance = UnityEngine.Object.Instantiate(smokeEffect, origem.position, Quaternion.identity);
            effectInstance.transform.parent = boss.transform;
        }

        boss.StartCoroutine(SpawnExplosionsDuringOverheat());
    }

    /// <summary>
    /// For example, with a duration of 3, Exit runs on the first frame where the summed deltaTime
    /// reaches 3 seconds.
    /// </summary>
    public void Update()
    {
        if (!isActive) return;

        timer += Time.deltaTime;

        if (timer >= duration)
        {
            Exit();
        }
    }

    /// <summary>
    /// Each constructor fills only one phase reference, so exactly one dash cycle restarts.
    /// </summary>
    private void Exit()
    {
        isActive = false;

        if (effectInstance != null)
            UnityEngine.Object.Destroy(effectInstance);

        Debug.Log("⚡ [Overheat] Encerrado. Reiniciando dashes.");

        if (phase3Ref != null)
            phase3Ref.StartDashCycle();
        else if (phase4Ref != null)
            phase4Ref.StartDashCycle();
    }

    /// <summary>
    /// Spawns one explosion immediately and then one every 0.75 s while isActive holds, so a 3 s
    /// overheat yields about four or five. Each explosion lands within 2 units horizontally and 0.5
    /// above the boss, and is removed after 1.5 s.
    /// </summary>
    private IEnumerator SpawnExplosionsDuringOverheat()
    {
        float interval = 0.75f;

        while (isActive)
        {
            if (explosionPrefab != null)
            {
                Vector3 randomOffset = UnityEngine.Random.insideUnitSphere * 2f;
                randomOffset.y = 0.5f;
                Vector3 spawnPos = boss.transform.position + randomOffset;

                GameObject explosion = UnityEngine.Object.Instantiate(explosionPrefab, spawnPos, Quaternion.identity);
                UnityEngine.Object.Destroy(explosion, 1.5f);
            }

            yield return new WaitForSeconds(interval);
        }
    }
}

//SPAWNING STATE
public class SpawningState
{
    //VARIAVEIS
    private ChaosPrinterBoss boss;
    private bool spawnFinished = false;
    private Action onEnemiesDefeated;

    private Coroutine spawnRoutine;   // ← reference para a corrotina ativa
    private float delayBetweenSpawns = 0.3f; // delay entre cada inimigo

    //INICIALIZAÇÃO
    public SpawningState(ChaosPrinterBoss boss, Action onEnemiesDefeated = null)
    {
        this.boss = boss;
        this.onEnemiesDefeated = onEnemiesDefeated;
    }

    //SPAWNAR INIMIGOS
    public Coroutine StartSpawning()
    {
        // cancela se já houver uma corrotina em execução
        if (spawnRoutine != null)
        {
            boss.StopCoroutine(spawnRoutine);
            spawnRoutine = null;
        }

        spawnRoutine = boss.StartCoroutine(SpawnSequence());
        return spawnRoutine;
    }

    //CANCELAR SPAWN
    public void CancelSpawning()
    {
        if (spawnRoutine != null)
        {
            boss.StopCoroutine(spawnRoutine);
            spawnRoutine = null;
            Debug.Log("🛑 [SpawningState] Spawning cancelado com segurança.");
        }

        spawnFinished = false;
    }

    //VERIFICAR INIMIGOS VIVOS
    public void Update()
    {
        if (!spawnFinished) return;

        boss.currentEnemies.RemoveAll(e => e == null);

        if (boss.currentEnemies.Count == 0)
        {
            Debug.Log("✅ [SpawningState] Todos os inimigos foram derrotados.");
            spawnFinished = false;
            onEnemiesDefeated?.Invoke();
        }
    }

    //SEQUÊNCIA DE SPAWN
    private IEnumerator SpawnSequence()
    {
        Debug.Log("🔥 [SpawningState] SpawnSequence iniciou...");
        ChaosPrinterBoss.BossPhase initialPhase = boss.currentPhase;
        int quantidade = GetEnemyCountForPhase(initialPhase);

        yield return null; // deixa o Unity respirar um frame

        for (int i = 0; i < quantidade; i++)
        {
            if (boss.currentPhase != initialPhase)
            {
                Debug.LogWarning("⛔ Fase mudou durante o spawn. Cancelando.");
                yield break;
            }

            Transform point = boss.spawnPoints[UnityEngine.Random.Range(0, boss.spawnPoints.Length)];
            GameObject prefab = boss.enemyPrefabs[UnityEngine.Random.Range(0, boss.enemyPrefabs.Length)];

            // A null point or prefab is skipped without the delay, so fewer enemies than the phase
            // count may appear.
            if (point == null || prefab == null)
            {
                Debug.LogWarning("⚠️ Ponto ou prefab nulo.");
                continue;
            }

            GameObject enemyGO = UnityEngine.Object.Instantiate(prefab);
            enemyGO.transform.position = point.position;
            enemyGO.transform.rotation = prefab.transform.rotation;
            
            boss.currentEnemies.Add(enemyGO);
            Debug.Log("✅ Spawnado: " + enemyGO.name);

            // Warp snaps an agent that is already on the NavMesh to the spawn point so its
            // internal position matches the transform.
            NavMeshAgent agent = enemyGO.GetComponent<NavMeshAgent>();
            if (agent != null && agent.isOnNavMesh)
            {
                agent.Warp(point.position);
            }

            // With 0.3 s between spawns, Phase1's 5 enemies appear over 1.2 s and the wave counts
            // as finished 0.3 s after the last.
            yield return new WaitForSeconds(delayBetweenSpawns);
        }
        Debug.Log("🏁 [SpawningState] TODOS os inimigos foram spawnados.");
        spawnFinished = true;
    }

    /// <summary>
    /// Any phase not listed falls back to a single enemy.
    /// </summary>
    private int GetEnemyCountForPhase(ChaosPrinterBoss.BossPhase phase)
    {
        switch (phase)
        {
            case ChaosPrinterBoss.BossPhase.Phase1: return 5;
            case ChaosPrinterBoss.BossPhase.Phase2: return 6;
            case ChaosPrinterBoss.BossPhase.Phase3: return 4;
            case ChaosPrinterBoss.BossPhase.Phase4: return 1;
            default: return 1;
        }
    }
}
