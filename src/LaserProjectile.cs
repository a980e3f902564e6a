/*
 * A straight-flying shot that Initialize aims from origin toward target and schedules for
 * destruction after lifeTime. Update moves it when there is no Rigidbody and destroys it beyond
 * maxDistance from its start. Hitting the player deals damage through the Player_Manager singleton
 * and destroys the shot, hitting the Obstacle layer destroys it, and other triggers are logged and
 * ignored.
 */
using UnityEngine;

public class LaserProjectile : MonoBehaviour
{
    private float speed;
    private float lifeTime;
    private Vector3 direction;
    private Vector3 startPosition;
    private bool initialized = false;
    private Rigidbody rb;

    [Header("🔧 Propriedades do Projétil")]
    public int damage = 2;

    public float maxDistance = 30f; // limite configurável no Inspector

    public void Initialize(Vector3 origin, Vector3 target, float projectileSpeed, float projectileLife)
    {
        transform.position = origin;
        // Only the direction to the target is kept, so the shot flies past the target until its
        // lifetime or the distance limit ends it.
        direction = (target - origin).normalized;
        startPosition = origin;
        speed = projectileSpeed;
        lifeTime = projectileLife;
        initialized = true;

        rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.useGravity = false;
            // The body's velocity moves the shot, and Update moves the transform only when there
            // is no body, so the shot flies at speed either way.
            rb.linearVelocity = direction * speed;

            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }

        // Two limits apply, and whichever comes first ends the shot: lifeTime here and maxDistance
        // in Update. At speed 20 with maxDistance 30, the distance check ends it after 1.5 s if
        // lifeTime is longer.
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        // Before Initialize the shot stays where it is and never checks its distance.
        if (!initialized) return;

        if (rb == null)
            transform.position += direction * speed * Time.deltaTime;

        // Se atingir a distância máxima, destrói o projétil
        if (Vector3.Distance(startPosition, transform.position) >= maxDistance)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player_Manager.instance.TakeDamage(damage);
            Debug.Log("💥 Projétil atingiu o jogador!");
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
        {
            Debug.Log("🧱 Projétil colidiu com parede.");
            Destroy(gameObject);
        }
        else
        {
            Debug.Log("⛔ Projétil ignorou colisão com: " + other.name);
        }
    }
}
