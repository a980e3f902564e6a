/*
 * A pickup that, when the player touches it, adds its amount of materialType through the
 * Player_Manager singleton and then destroys itself. It finds the tagged player once in Start.
 * Update moves it toward the player only while collected is set.
 */
using UnityEngine;

public class MaterialDrop : MonoBehaviour
{
    public Player_Manager.MaterialType materialType;
    public int amount = 1; // Quanto esse drop dá
    private float attractSpeed = 10f;

    private Transform player;
    private bool collected = false;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        if (collected && player != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.position, attractSpeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            collected = true;
            Player_Manager.instance.CollectMaterial(materialType, amount);
            Destroy(gameObject);
        }
    }
}
