/*
 * Lets the boss's shield knock the player back: a trigger collider under the boss reads the boss's
 * dash flags and passes the player's Rigidbody to the boss.
 */
using UnityEngine;

public class BossBarrierHitbox : MonoBehaviour
{
    private ChaosPrinterBoss boss;

    private void Start()
    {
        boss = GetComponentInParent<ChaosPrinterBoss>();

        if (boss == null)
        {
            Debug.LogError("❌ Boss não encontrado no pai do BossBarrierHitbox!");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (boss == null || !other.CompareTag("Player"))
            return;

        // Knockback needs a dash with Shield as the knockback source, as Phase2 sets.
        // hasHitPlayerThisDash is cleared at each dash's start and end, and once it is set this
        // check blocks any repeat.
        if (boss.isDashing &&
            boss.currentKnockbackSource == ChaosPrinterBoss.KnockbackSource.Shield &&
            !boss.hasHitPlayerThisDash)
        {
            Rigidbody rb = other.GetComponent<Rigidbody>();
            if (rb != null)
            {
                boss.ApplyHeraldKnockback(rb, other.gameObject);
                Debug.Log("💥 [Shield] Knockback aplicado com sucesso!");
            }
        }
        else
        {
            Debug.Log($"🟡 Ignorado: isDashing={boss.isDashing}, source={boss.currentKnockbackSource}, hasHit={boss.hasHitPlayerThisDash}");
        }
    }
}
