using UnityEngine;

public class EnemyPlastic : MonoBehaviour
{
    public int health = 1;

    // Evento que será chamado quando este plástico morrer
    public event System.Action OnDeath;

    // Método público para receber dano
    public void TakeDamage(int amount)
    {
        health -= amount;

        // Only the hit that brings health to zero or below triggers death, so a second hit before
        // the deferred destroy does not die again. Amounts larger than the remaining health still
        // end up here.
        if (health <= 0 && health + amount > 0)
        {
            Die();
        }
    }

    // Método que executa morte e dispara o evento
    private void Die()
    {
        // Dispara o evento se alguém estiver inscrito
        OnDeath?.Invoke();

        // Destroi este plástico
        Destroy(gameObject);
    }
}
