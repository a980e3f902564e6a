using UnityEngine;

/// <summary>
/// Quest asset created from the editor menu; material names must match what
/// Player_Manager.GetMaterialAmount expects.
/// </summary>
[CreateAssetMenu(fileName = "NewRecyclingQuest", menuName = "Quests/Recycling Quest")]
public class RecyclingQuest : ScriptableObject
{
    public string questName;

    [TextArea]
    public string description;

    [System.Serializable]
    public class MaterialRequirement
    {
        public string materialName;  // Nome do material que será necessário, como "plasticBottle", "can", etc.
        public int requiredAmount;  // Quantidade de material necessária para a quest
    }

    public MaterialRequirement[] requiredMaterials;

    public enum RewardType { XP, Conscience, AttributeUpgrade }  // Tipos de recompensa: XP, Consciência, ou Melhoria de atributo
    public RewardType rewardType;  // Tipo de recompensa que o jogador receberá

    /// <summary>
    /// Meaning depends on rewardType: XP amount, Conscience points, or the size of the attribute
    /// upgrade.
    /// </summary>
    public int rewardAmount;  // Quantidade de recompensa que será concedida (ex: XP, Consciência, etc.)

    /// <summary>
    /// Only read when rewardType is AttributeUpgrade.
    /// </summary>
    public string attributeToUpgrade;  // Atributo que será melhorado, se o rewardType for AttributeUpgrade
}
