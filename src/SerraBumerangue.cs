/*
 * A boomerang saw. Inicializar aims it at a point above the player; Update then homes toward the
 * player on the way out and slows after 40% of maxDistance. On reaching maxDistance, or hitting an
 * obstacle layer, it flies back to the return point. Arriving within 0.5 units invokes the
 * onReturn callback and destroys the saw.
 */
using UnityEngine;

public class SerraBumerangue : MonoBehaviour
{
    public float speed = 20f;
    public float maxDistance = 15f;
    public int damage = 2;
    public LayerMask obstacleLayers; // camadas de paredes/obstáculos
    private Vector3 startPosition;
    private Transform player;
    private Transform returnPoint;
    private System.Action onReturn;
    private bool returning = false;
    private float traveledDistance = 0f;
    private Vector3 currentDirection;
    private float currentSpeed;
    private bool initialized = false;

    public void Inicializar(Vector3 origem, Transform alvoPlayer, Transform pontoRetorno, System.Action aoRetornar, float distanciaMaxima)
    {
        if (alvoPlayer == null || pontoRetorno == null)
        {
            Debug.LogError("🚨 ERRO: Player ou Ponto de Retorno não atribuído!");
            return;
        }

        startPosition = origem;
        player = alvoPlayer;
        returnPoint = pontoRetorno;
        onReturn = aoRetornar;

        traveledDistance = 0f;
        returning = false;

        // The saw aims 1.2 units above the player's position rather than at their feet.
        Vector3 mirarEm = player.position + Vector3.up * 1.2f;
        currentDirection = (mirarEm - origem).normalized;
        currentSpeed = speed;
        maxDistance = distanciaMaxima;

        initialized = true;
    }

    void Update()
    {
        if (!initialized) return;

        if (player == null || returnPoint == null)
        {
            Debug.LogError("🚨 Player ou LaunchPoint não encontrado!");
            Destroy(gameObject);
            return;
        }

        float step = currentSpeed * Time.deltaTime;

        if (!returning)
        {
            Vector3 novaMira = player.position + Vector3.up * 1.2f;
            // The direction moves only part of the way toward the new aim each frame (1.5 ×
            // deltaTime, about 0.025 at 60 fps), so the saw curves after a moving player instead
            // of snapping to them.
            currentDirection = Vector3.Lerp(currentDirection, (novaMira - transform.position).normalized, Time.deltaTime * 1.5f);
            transform.position += currentDirection * step;
            traveledDistance += step;

            // Past 40% of the range the saw loses 30% of speed per second, down to 60% of speed.
            // With speed 20 and maxDistance 15 it starts braking after 6 units and stops braking
            // at 12 speed.
            if (traveledDistance >= maxDistance * 0.4f && currentSpeed > speed * 0.6f)
            {
                currentSpeed -= Time.deltaTime * (speed * 0.3f);
            }

            if (traveledDistance >= maxDistance)
            {
                returning = true;
                // Reaching the distance limit starts the return at 90% of speed, while an obstacle
                // hit returns at full speed.
                currentSpeed = speed * 0.9f;
            }
        }
        else
        {
            Vector3 toReturn = (returnPoint.position - transform.position).normalized;
            // The return heads straight at returnPoint's current position each frame, so the saw
            // follows the point if it moves.
            transform.position += toReturn * step;

            if (Vector3.Distance(transform.position, returnPoint.position) < 0.5f)
            {
                onReturn?.Invoke();
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!initialized) return;

        // The player check comes first and has no cooldown, so each separate entry into the
        // player's trigger deals damage, both outbound and returning.
        if (other.CompareTag("Player"))
        {
            Player_Manager.instance.TakeDamage(damage);
            Debug.Log("🛞 Serra acertou o player!");
        }
        else if ((1 << other.gameObject.layer & obstacleLayers) != 0 && !returning)
        {
            // Atingiu uma parede ou obstáculo durante o ida → iniciar retorno
            returning = true;
            // Only an outbound saw turns back on an obstacle. The layer test shifts 1 by the
            // collider's layer and ANDs it with the mask, so any layer set in obstacleLayers
            // counts.
            currentSpeed = speed;
        }
    }
}
