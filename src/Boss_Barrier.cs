/*
 * Runs the boss arena gates. The first Player-tagged collider to enter this trigger activates the
 * entry barrier, and OnBossDeath destroys the exit barrier. Each action runs once, guarded by its
 * own flag.
 */
using UnityEngine;

public class Boss_Barrier : MonoBehaviour
{
    [Header("Referências")]
    public GameObject entryBarrier;  // BOSS_ENTER_BARRIER
    public GameObject exitBarrier;   // BOSS_EXIT_BARRIER

    private bool bossFightStarted = false;
    private bool bossIsDead = false;

    void OnTriggerEnter(Collider other)
    {
        // The flag is set even when the entry barrier is unassigned, so the warning is logged only
        // once.
        if (bossFightStarted) return;

        if (other.CompareTag("Player"))
        {
            bossFightStarted = true;

            if (entryBarrier != null)
            {
                entryBarrier.SetActive(true);
                Debug.Log("🚪 Boss_Enter_Barrier ativada. Luta contra o boss iniciada.");
            }
            else
            {
                Debug.LogWarning("⚠️ Boss_Enter_Barrier não atribuída no Inspector.");
            }
        }
    }

    public void OnBossDeath()
    {
        // Repeat death calls are ignored.
        if (bossIsDead) return;
        bossIsDead = true;

        if (exitBarrier != null)
        {
            Destroy(exitBarrier);
            Debug.Log("✅ Boss_Exit_Barrier destruída ao derrotar o boss.");
        }
        else
        {
            Debug.LogWarning("⚠️ Boss_Exit_Barrier não atribuída no Inspector.");
        }
    }
}
