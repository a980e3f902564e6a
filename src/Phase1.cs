/*
 * Runs the boss's first phase as a loop. The boss stops its NavMeshAgent, turns invulnerable and
 * starts a SpawningState. When that state reports all enemies defeated, the boss is vulnerable for
 * 5 seconds, then the phase exits and re-enters to spawn again. Enter and Exit are guarded by
 * isActive, so repeated SetActive calls with the same value do nothing.
 */
using System.Collections;
using UnityEngine;

public class Phase1
{
    private readonly ChaosPrinterBoss boss;
    private bool isActive = false;
    private Coroutine restartCoroutine;
    private SpawningState spawning;
    public Phase1(ChaosPrinterBoss boss)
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
        if (!isActive) return;

      
        spawning?.Update();
    }

    private void Enter()
    {
        if (isActive) return;

        isActive = true;
        Debug.Log("🌀 [Phase1] Entrando na Phase 1");

        // The isStopped write happens before the agent is disabled, because setting it on an agent
        // that is disabled or off the NavMesh raises an error.
        if (boss.NavMeshAgent != null && boss.NavMeshAgent.isOnNavMesh)
        {
            boss.NavMeshAgent.isStopped = true;
            boss.NavMeshAgent.enabled = false;
        }

        boss.faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.AngryFace);

        boss.SetInvulnerable(true);

        spawning = new SpawningState(boss, OnEnemiesDefeated);
        spawning.StartSpawning();

        
    }

    private void OnEnemiesDefeated()
    {
        Debug.Log("✅ [Phase1] Todos os inimigos da fase 1 foram derrotados.");

        boss.SetInvulnerable(false); // ← BOSS VULNERÁVEL

        // The handle lets Exit cut the 5 s vulnerable window short.
        restartCoroutine = boss.StartCoroutine(VulnerableThenRestartPhase());
    }

    private IEnumerator VulnerableThenRestartPhase()
    {
        yield return new WaitForSeconds(5f);

        if (!isActive) yield break;

        Debug.Log("🕔 [Phase1] Tempo de vulnerabilidade acabou. Reiniciando ciclo da Phase 1.");

        // Reativa a fase 1 de novo
        SetActive(false); // desativa completamente
        // Exit cancels the current SpawningState and clears restartCoroutine. Enter then builds a
        // fresh SpawningState and makes the boss invulnerable again.
        SetActive(true);  // reativa e começa tudo de novo
    }


    private void Exit()
    {
        if (!isActive) return;

        isActive = false;
        Debug.Log("⏹️ [Phase1] Saindo da Phase 1");

        spawning?.CancelSpawning(); // 👈 usa a instância

        if (restartCoroutine != null)
        {
            boss.StopCoroutine(restartCoroutine);
            restartCoroutine = null;
        }
    }
}
