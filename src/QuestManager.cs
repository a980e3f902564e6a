using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Builds one UI entry per active quest and spends materials to grant its reward.
/// </summary>
public class  QuestManager : MonoBehaviour
{
    public Player_Manager playerManager;

    [Header("Quest System")]
    public List<RecyclingQuest> activeQuests = new List<RecyclingQuest>();  // Lista de quests ativas

    [Header("UI References")]
    public GameObject questPanel;  // Painel de quests
    public GameObject questElementPrefab;  // Prefab de cada quest na UI
    public Transform questListContainer;  // Onde as quests serão instanciadas

    void Start()
    {
        // The scene's own player is destroyed when the kept one comes from an earlier scene.
        playerManager = Player_Manager.instance;
        RefreshQuestUI();  // Atualiza a UI ao iniciar o jogo
    }

    // Atualiza a UI para refletir o estado atual das quests
    public void RefreshQuestUI()
    {
        // Limpa quests antigas da UI
        foreach (Transform child in questListContainer)
        {
            Destroy(child.gameObject);
        }

        // Instancia os elementos da UI para cada quest ativa
        foreach (RecyclingQuest quest in activeQuests)
        {
            GameObject questUI = Instantiate(questElementPrefab, questListContainer);
            SetupQuestUI(questUI, quest);
        }
    }

    // Configura os textos e interações da UI da quest
    private void SetupQuestUI(GameObject questUI, RecyclingQuest quest)
    {
        TextMeshProUGUI[] texts = questUI.GetComponentsInChildren<TextMeshProUGUI>();
        Button completeButton = questUI.GetComponentInChildren<Button>();

        // Configurando o nome da quest, descrição, e os requisitos
        if (texts.Length >= 3)  // Garante que os textos existem
        {
            texts[0].text = quest.questName;  // Nome da quest
            texts[1].text = quest.description;  // Descrição da quest
            texts[2].text = GetRequirementText(quest);  // Texto mostrando a quantidade de materiais necessários
        }

        completeButton.interactable = CanCompleteQuest(quest); // Ativa o botão se a quest pode ser concluída
        // Clears listeners already on the prefab's button before binding this quest.
        completeButton.onClick.RemoveAllListeners();  // Remove listeners antigos
        completeButton.onClick.AddListener(() =>
        {
            // Completing removes the quest from activeQuests, so the rebuild drops its entry.
            TryCompleteQuest(quest);
            RefreshQuestUI();   // Atualiza UI ao concluir quest
        });
    }

    // Retorna o texto com os materiais necessários para a quest
    private string GetRequirementText(RecyclingQuest quest)
    {
        string reqText = "";
        foreach (var req in quest.requiredMaterials)
        {
            int currentAmount = playerManager.GetMaterialAmount(req.materialName);
            reqText += $"{TranslateMaterial(req.materialName)}: {currentAmount}/{req.requiredAmount}\n";  // Exibe quanto tem e quanto precisa
        }
        return reqText;  // Retorna a string com os materiais
    }

    //checa se o jogador possui todos os materiais necessarios para completar
    private bool CanCompleteQuest(RecyclingQuest quest)
    {
        foreach (var req in quest.requiredMaterials)
        {
            // Any single shortfall blocks completion; an empty requirement list always passes.
            if (playerManager.GetMaterialAmount(req.materialName) < req.requiredAmount)
            {
                return false;  // Caso algum material falte, não pode completar a quest
            }
        }
        return true;  // Se tudo estiver correto, pode completar a quest
    }

    //remover os materiais do inventario quando a quest for concluida
    public void TryCompleteQuest(RecyclingQuest quest)
    {
        // Rechecked here because the button state can be stale by the time it is clicked.
        if (CanCompleteQuest(quest))
        {
            // Remover os materiais do inventário
            foreach (var req in quest.requiredMaterials)
            {
                playerManager.RemoveMaterial(req.materialName, req.requiredAmount);
            }

            // Aplicar a recompensa
            switch (quest.rewardType)
            {
                case RecyclingQuest.RewardType.XP:
                    playerManager.GainXP(quest.rewardAmount);
                    break;
                case RecyclingQuest.RewardType.Conscience:
                    playerManager.AddConsciousnessPoint(quest.rewardAmount);
                    break;
                case RecyclingQuest.RewardType.AttributeUpgrade:
                    playerManager.UpgradeAttribute(quest.attributeToUpgrade, quest.rewardAmount);
                    break;
            }

            // Remover a quest da lista de quests ativas
            activeQuests.Remove(quest);
        }
    }

    private string TranslateMaterial(string internalName)
    {
        switch (internalName)
        {
            case "plasticBottle": return "Garrafa Plástica";
            case "can": return "Lata";
            case "paper": return "Papel";
            // Names without a translation are shown as they are stored.
            default: return internalName;
        }
    }
}
