using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Upgrades trade Conscience for health, speed or damage; cost always equals the current level, so
/// each purchase costs one more than the last.
/// </summary>
public class UpgradeSystem : MonoBehaviour
{
    public static UpgradeSystem Instance;

    [Header("Canvas e Botões")]
    public GameObject upgradeCanvas;  // O Canvas de Upgrade
    public Button healthButton;  // Botão para melhorar vida
    public Button speedButton;  // Botão para melhorar velocidade
    public Button damageButton;  // Botão para melhorar dano

    [Header("Textos")]
    public TMP_Text healthText;  // Texto que mostra o número + custo (vida)
    public TMP_Text speedText;   // Texto que mostra o número + custo (velocidade)
    public TMP_Text damageText;  // Texto que mostra o número + custo (dano)

    [Header("Níveis")]
    public int healthLevel = 1;  // Nível atual de upgrade da vida
    public int speedLevel = 1;  // Nível atual de upgrade da velocidade
    public int damageLevel = 1; // Nível atual de upgrade do dano

    [Header("Painel de Descrição")]
    public TMP_Text descriptionText;  // Texto que muda com a descrição dos upgrades

    private bool isUpgradeZone = false; // Flag que controla se o jogador está na área de upgrade
    private bool isCanvasOpen = false;  // Flag que controla se o Canvas está aberto

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        upgradeCanvas.SetActive(false);  // Começa com o canvas fechado
        UpdateTexts();  // Atualiza os textos de níveis e custos
    }

    void Update()
    {
        // Quando precionar o tab o canvas vai abrir e fechar
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Tab opens the canvas anywhere, but buttons stay inactive outside an upgrade zone.
            ToggleUpgradeCanvas();
        }
    }

    // Abre e fecha o canvas de upgrade
    private void ToggleUpgradeCanvas()
    {
        isCanvasOpen = !isCanvasOpen; // Alterna o estado do canvas
        upgradeCanvas.SetActive(isCanvasOpen); // Abre ou fecha o canvas

        UpdateButtonStates(); // Atualiza o estado dos botões
        UpdateTexts();  // Atualiza os textos
    }
    public void SetUpgradeZone(bool value)
    {
        isUpgradeZone = value;

        // Abrir ou fechar o canvas automaticamente
        upgradeCanvas.SetActive(value);
        isCanvasOpen = value; // Atualiza o estado do canvas

        UpdateButtonStates();
        UpdateTexts();
    }

    // Atualiza o estado dos botões
    private void UpdateButtonStates()
    {
        // Gating is only on interactability; the Upgrade methods themselves do not check
        // isUpgradeZone.
        bool canUpgrade = isUpgradeZone;  // O jogador só pode usar os botões se estiver na área de upgrade
        healthButton.interactable = canUpgrade;
        speedButton.interactable = canUpgrade;
        damageButton.interactable = canUpgrade;
    }

    // Atualiza a vida máxima quando o botão de vida é clicado
    public void UpgradeHealth()
    {
        // Verifica se o nível de upgrade pode ser aumentado
        int upgradeCost = healthLevel;  // O custo do upgrade é igual ao nível atual

        // The level-1 purchase costs 1; after that, level 2 costs 2, and so on.
        if (Player_Manager.instance.Conscience >= upgradeCost)
        {
            Player_Manager.instance.Conscience -= upgradeCost; // Diminui a consciência

            Player_Manager.instance.MaxHealth += 5; // Aumenta a vida máxima
            // Buying health also refills it to the new maximum, e.g. max 10 becomes 15 and health
            // becomes 15.
            Player_Manager.instance.Health = Player_Manager.instance.MaxHealth; // Restaura a vida máxima
            healthLevel++; // Aumenta o nível de upgrade da vida
         

            // Refreshes the points display since Conscience just dropped.
            UIManager.Instance.UpdateXPUI(); 
            UpdateTexts(); // Atualiza os textos de níveis e custos
        }
    }

    // Atualiza a velocidade quando o botão de velocidade é clicado
    public void UpgradeSpeed()
    {
        // Verifica se o nível de upgrade pode ser aumentado
        int upgradeCost = speedLevel;  // O custo do upgrade é igual ao nível atual

        if (Player_Manager.instance.Conscience >= upgradeCost)
        {
            Player_Manager.instance.Conscience -= upgradeCost; // Diminui a consciência

            Player_Manager.instance.Speed += 0.5f; // Aumenta a velocidade
            speedLevel++; // Aumenta o nível de upgrade da velocidade
          

            UIManager.Instance.UpdateXPUI(); 
            UpdateTexts(); // Atualiza os textos de níveis e custos
        }
    }

    // Atualiza o dano quando o botão de dano é clicado
    public void UpgradeDamage()
    {
        // Verifica se o nível de upgrade pode ser aumentado
        int upgradeCost = damageLevel;  // O custo do upgrade é igual ao nível atual

        if (Player_Manager.instance.Conscience >= upgradeCost)
        {
            Player_Manager.instance.Conscience -= upgradeCost; // Diminui a consciência

            Player_Manager.instance.Damage += 1; // Aumenta o dano
            damageLevel++; // Aumenta o nível de upgrade do dano
            
            UIManager.Instance.UpdateXPUI();
            UpdateTexts(); // Atualiza os textos de níveis e custos
        }
    }

    // Atualiza os textos de níveis e custos
    public void UpdateTexts()
    {
        int healthUpgradeCost = healthLevel;  // O custo de melhorar a vida
        int speedUpgradeCost = speedLevel;  // O custo de melhorar a velocidade
        int damageUpgradeCost = damageLevel;  // O custo de melhorar o dano

        healthText.text = $"Vida: Nível {healthLevel} | Custo: {healthUpgradeCost}";
        speedText.text = $"Velocidade: Nível {speedLevel} | Custo: {speedUpgradeCost}";
        damageText.text = $"Dano: Nível {damageLevel} | Custo: {damageUpgradeCost}";
    }

    // Exibe a descrição do upgrade ao passar o mouse sobre o texto
    public void ShowDescription(string attribute)
    {
        // Unrecognised keys leave the previous description in place.
        switch (attribute)
        {
            case "health":
                descriptionText.text = $"Aumenta sua vida máxima.\nNível atual: {healthLevel}\nPróximo nível: +5 de vida.";
                break;
            case "speed":
                descriptionText.text = $"Aumenta a velocidade de movimento.\nNível atual: {speedLevel}\nPróximo nível: +0.5 de velocidade.";
                break;
            case "damage":
                descriptionText.text = $"Aumenta o dano de ataque.\nNível atual: {damageLevel}\nPróximo nível: +1 de dano.";
                break;
        }
    }
}
