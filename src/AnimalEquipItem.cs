/*
 * Pickup that, when a Player-tagged collider enters its trigger, equips the chosen animal form for
 * one attack style in the shared inventory and destroys itself.
 */
using UnityEngine;

public class AnimalEquipItem : MonoBehaviour
{
    public Player_Inventory.AttackStyleType attackType;
    public string animalToEquip;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Player_Inventory.Instance.EquipAnimalForm(attackType, animalToEquip);
            Debug.Log($"{animalToEquip} equipado para {attackType}!");
            Destroy(gameObject);
        }
    }
}
