/*
 * Pickup that unlocks the named animal in the shared inventory when a Player-tagged collider
 * enters its trigger, then destroys itself.
 */
using UnityEngine;

public class AnimalUnlockItem : MonoBehaviour
{
    public string animalToUnlock;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player_Inventory.Instance.UnlockAnimal(animalToUnlock);
            Debug.Log($"{animalToUnlock} desbloqueado!");
            Destroy(gameObject);
        }
    }
}
