/*
 * Keeps currencies and the animal forms the player can unlock and equip per attack style, as one
 * instance that persists across scene loads. Unlocks are limited to the fixed availableAnimals
 * list plus "Default", and equipping needs a prior unlock. Each equip copies the style-to-animal
 * dictionary into a serialized list shown in the Inspector. Start unlocks "Default" and equips it
 * for every style, so after that, lookups find a real entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player_Inventory : MonoBehaviour
{
    public static Player_Inventory Instance;
    public int coins = 0;
    public int droppedNotes = 0;
    public int recyclableWaste = 0;
    /// <summary>
    /// UnlockAnimal compares names exactly, accents and case included.
    /// </summary>
    private List<string> availableAnimals = new List<string>
        {
            "Onça-pintada", "Arara-azul", "Tamanduá-bandeira",
            "Capivara", "Mico-leão-dourado", "Paca",
            "Sucuri", "Búfalo"
        };
    private HashSet<string> unlockedAnimals = new HashSet<string>();
    /// <summary>
    /// Only a display copy, rebuilt from equippedAnimalForms on every equip; edits made to it in
    /// the Inspector are not read back.
    /// </summary>
    [SerializeField] private List<EquippedAnimalData> equippedAnimalsInspector =
        new List<EquippedAnimalData>();

    private Dictionary<AttackStyleType, string> equippedAnimalForms =
        new Dictionary<AttackStyleType, string>();

    public enum AttackStyleType { Light, Heavy, Dash, Ranged, Fury }

    [System.Serializable]
    public class EquippedAnimalData
    {
        public AttackStyleType attackType;
        public string animalName;

        public EquippedAnimalData(AttackStyleType type, string name)
        {
            attackType = type;
            animalName = name;
        }
    }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        UnlockAnimal("Default");

        foreach (AttackStyleType style in System.Enum.GetValues(typeof(AttackStyleType)))
        {
            EquipAnimalForm(style, "Default");
        }
    }

    public void UnlockAnimal(string animalName)
    {
        if (!unlockedAnimals.Contains(animalName))
        {
            // Unknown names and repeat unlocks are ignored with no log.
            if (animalName == "Default" || availableAnimals.Contains(animalName))
            {
                unlockedAnimals.Add(animalName);
                Debug.Log("Novo animal desbloqueado: " + animalName);
            }
        }
    }

    public void EquipAnimalForm(AttackStyleType attackType, string animalName)
    {
        if (!unlockedAnimals.Contains(animalName))
        {
            Debug.Log("Erro: " + animalName + " ainda não foi desbloqueado.");
            return;
        }

        // Replaces any earlier animal for that style; one animal may be equipped for several
        // styles.
        equippedAnimalForms[attackType] = animalName;
        UpdateInspectorData();
        Debug.Log($"{animalName} equipado para {attackType}!");
    }

    public string GetEquippedAnimalForm(AttackStyleType attackType)
    {
        if (!equippedAnimalForms.ContainsKey(attackType))
        {
            // Covers calls made before Start has equipped the defaults.
            return "Default";
        }
        return equippedAnimalForms[attackType];
    }

    void UpdateInspectorData()
    {
        equippedAnimalsInspector.Clear();
        foreach (var kvp in equippedAnimalForms)
        {
            equippedAnimalsInspector.Add(new EquippedAnimalData(kvp.Key, kvp.Value));
        }
    }
}
