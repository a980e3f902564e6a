/*
 * A short-lived hazard left by a boss dash. It emits particles for duration seconds, lets the
 * particles already out fade, then deletes itself. On trigger contact it damages the player unless
 * they are invulnerable.
 */
using UnityEngine;

public class DashDamageTrail : MonoBehaviour
{

    [Tooltip("Quanto tempo a trilha permanece emitindo partículas.")]
    public float duration = 2f;

    public int damage = 1;

    private ParticleSystem ps;

    private void Start()
    {
        ps = GetComponent<ParticleSystem>();

        if (ps != null)
        {
            // Emission stops after duration, and the object is destroyed startLifetime.constant
            // later. For example, 2 s and 1.5 s give 3.5 s, which lets particles emitted at the 2
            // s cutoff finish.
            Invoke(nameof(StopEmission), duration);
        }

        // Garante que o GameObject será destruído após o fim das partículas
        Destroy(gameObject, duration + (ps != null ? ps.main.startLifetime.constant : 0f));
    }

    private void StopEmission()
    {
        if (ps == null) return;

        var emission = ps.emission;
        emission.rateOverTime = 0f; // Para de emitir, mas os atuais seguem vivos
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player_Manager player = Player_Manager.instance;
            if (player != null && !player.IsInvulnerable())
            {
                player.TakeDamage(damage);
                Debug.Log("🔥 Player tocou na trilha de dano!");
            }
        }
    }
}
