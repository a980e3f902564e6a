/*
 * Holds the player's stats, crafting materials and XP as one instance that persists across scene
 * loads, and handles taking damage. TakeDamage ignores hits while invulnerable, subtracts health
 * and asks PlayerDamageFeedback for the flash and particles. It then either reloads the scene on
 * death or restarts the BecomeInvulnerable coroutine. That coroutine tints the materials on the
 * listed renderers, saves the old values in originalColors and originalEmissionFloats, and puts
 * them back after invulnerabilityTime. The material, XP and upgrade methods change counters and
 * then refresh UIManager or UpgradeSystem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Player_Manager : MonoBehaviour
{
    [SerializeField] private int health = 10;
    [SerializeField] private int maxHealth = 10;
    [SerializeField] private float defense = 0f;
    [SerializeField] private int damage = 1;
    [SerializeField] private int fury = 0;
    [SerializeField] private float speed = 5;
    [SerializeField] private int lastExitID = 0;
    public float currentXP;
    public float maxXP = 10f;
    [SerializeField] private int conscience = 0;
    [SerializeField] private int paper = 0;
    [SerializeField] private int plastic = 0;
    [SerializeField] private int metal = 0;
    [SerializeField] private int circuits = 0;
    [SerializeField] private int glass = 0;
    /// <summary>
    /// Used by CollectMaterial; the string-based methods below take the same names in any letter
    /// case.
    /// </summary>
    public enum MaterialType { Paper, Plastic, Metal, Circuits, Glass };

    // 🩸 Invulnerabilidade
    [SerializeField] private float invulnerabilityTime = 1.5f;
    /// <summary>
    /// True for the whole invulnerability window and cleared only at the coroutine's end.
    /// </summary>
    private bool isInvulnerable = false;
    /// <summary>
    /// Kept so a new hit can stop the running window and start a fresh one.
    /// </summary>
    private Coroutine invulnerabilityCoroutine;

    // ⚙️ Referências
    public static Player_Manager instance;
    public PlayerAnimatorController animatorController;
    private PlayerDamageFeedback damageFeedback;
    /// <summary>
    /// The restore step indexes the saved arrays by the same positions, so the renderer count and
    /// each renderer's slot count must not change while a window runs.
    /// </summary>
    public Renderer[] renderers;

    [SerializeField] public Transform hitPointReference;

    // 🎨 Feedback Avançado de Invulnerabilidade
    [SerializeField] private float invulnerabilityDuration = 1.5f;
    /// <summary>
    /// Parsed each time a window starts; a value that fails to parse falls back to magenta.
    /// </summary>
    public string hexColor = "#51FFA1";
    public float emissionIntensity = 8f;

    // 👉 Cores originais dos materiais alterados, por renderer
    private List<Color[]> originalColors = new List<Color[]>();
    // Valores originais de emissão de cada material, por renderer (ou -1 se não suportar)
    private List<float[]> originalEmissionFloats = new List<float[]>();

    #region Getters e Setters
    public int Health { get { return health; } set { health = value; } }
    public int MaxHealth { get { return maxHealth; } set { maxHealth = value; } }
    public float Defense { get { return defense; } set { defense = value; } }
    public int Damage { get { return damage; } set { damage = value; } }
    public int Fury { get { return fury; } set { fury = value; } }
    public float Speed { get { return speed; } set { speed = value; } }
    public int LastExitID { get { return lastExitID; } set { lastExitID = value; } }
    public int Conscience { get { return conscience; } set { conscience = value; } }
    public int Paper { get { return paper; } set { paper = value; } }
    public int Plastic { get { return plastic; } set { plastic = value; } }
    public int Metal { get { return metal; } set { metal = value; } }
    public int Circuits { get { return circuits; } set { circuits = value; } }
    public int Glass { get { return glass; } set { glass = value; } }
    #endregion

    void Awake()
    {
        // Looked up once here; if none exists, every hit logs a warning and shows no feedback.
        damageFeedback = FindFirstObjectByType<PlayerDamageFeedback>();

        // The instance from the first scene survives scene loads (a death or the menu drops it),
        // and a duplicate coming from a later scene destroys itself.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void TakeDamage(int damage)
    {
        if (isInvulnerable)
        {
            Debug.Log("🛡️ Jogador invulnerável. Dano ignorado.");
            return;
        }

        // Example: with 10 health, a 3-damage hit leaves 7 and starts 1.5 s of invulnerability,
        // and further hits in that time are ignored. Defense is not applied here.
        Health -= damage;
        Debug.Log($"💥 O jogador levou {damage} de dano! Vida atual: {Health}");

        if (damageFeedback != null)
        {
            // Without a reference transform, the effect spawns 1.2 units above the player's
            // origin.
            Vector3 hitPoint = hitPointReference != null ? hitPointReference.position : transform.position + Vector3.up * 1.2f;
            Debug.Log("🎯 Chamando TriggerAllFeedbacks()");
            damageFeedback.TriggerAllFeedbacks(hitPoint);
        }
        else
        {
            Debug.LogWarning("⚠️ PlayerDamageFeedback NÃO encontrado!");
        }

        if (Health <= 0)
        {
            Debug.Log("☠️ O jogador morreu!");
            animatorController.SetDead();
            // Death drops the kept player and reloads the active scene right away, so the
            // reloaded scene's own player takes over with full health.
            Destroy(gameObject);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            if (invulnerabilityCoroutine != null)
            {
                // Stopping the old coroutine skips its restore step, and the new window lasts a
                // full invulnerabilityTime from this hit.
                StopCoroutine(invulnerabilityCoroutine);
            }
            invulnerabilityCoroutine = StartCoroutine(BecomeInvulnerable());
        }
    }

    public IEnumerator BecomeInvulnerable()
    {
        isInvulnerable = true;

        // Converte o HEX para Color
        Color invulColor;
        if (!ColorUtility.TryParseHtmlString(hexColor, out invulColor))
        {
            Debug.LogWarning("HEX inválido! Usando magenta como fallback.");
            invulColor = Color.magenta;
        }

        int totalRenderers = renderers.Length;
        
        // Limpa os históricos caso o jogador levar dano novamente antes do cooldown acabar
        originalColors.Clear();
        originalEmissionFloats.Clear();

        // Troca cor principal e emissão de todos os materiais
        for (int i = 0; i < totalRenderers; i++)
        {
            // Reading materials gives this renderer its own material instances, so the tint does
            // not touch shared material assets.
            Material[] mats = renderers[i].materials;
            Color[] origCols = new Color[mats.Length];
            float[] origEmissionFloats = new float[mats.Length];

            for (int j = 0; j < mats.Length; j++)
            {
                Material m = mats[j];

                // 🔥 OUTLINE INTACTO
                if (m.name.Contains("Outline"))
                {
                    // Color.clear and -1 mark slots with nothing saved, which the restore loop
                    // then skips.
                    origCols[j] = Color.clear;
                    origEmissionFloats[j] = -1f;
                    continue;
                }

                // Muda a cor principal (só se suportar)
                if (m.HasProperty("_Color"))
                {
                    origCols[j] = m.GetColor("_Color");
                    m.SetColor("_Color", invulColor);
                }
                else
                {
                    origCols[j] = Color.clear;
                }

                // Muda o valor de emissão (só se suportar)
                if (m.HasProperty("_Emission"))
                {
                    origEmissionFloats[j] = m.GetFloat("_Emission");
                    m.SetFloat("_Emission", emissionIntensity);
                    // Enabling the _EMISSION keyword lets emission show on shaders that use it;
                    // the restore step does not disable it again.
                    m.EnableKeyword("_EMISSION");
                }
                else
                {
                    origEmissionFloats[j] = -1f;
                }
            }

            originalColors.Add(origCols);
            originalEmissionFloats.Add(origEmissionFloats);
        }

        // The window length is invulnerabilityTime, 1.5 s by default.
        yield return new WaitForSeconds(invulnerabilityTime);

        // Restaura cor e emissão
        for (int i = 0; i < totalRenderers; i++)
        {
            Material[] mats = renderers[i].materials;

            for (int j = 0; j < mats.Length; j++)
            {
                Material m = mats[j];

                if (m.name.Contains("Outline"))
                    continue;

                // A slot is restored only if it still has the property and a real value was saved
                // at the same index.
                if (m.HasProperty("_Color") && originalColors[i][j] != Color.clear)
                {
                    m.SetColor("_Color", originalColors[i][j]);
                }

                if (m.HasProperty("_Emission") && originalEmissionFloats[i][j] != -1f)
                {
                    m.SetFloat("_Emission", originalEmissionFloats[i][j]);
                }
            }
        }

        isInvulnerable = false;
    }

    public bool IsInvulnerable()
    {
        return isInvulnerable;
    }

    public void SaveExitPoint(int exitID)
    {
        lastExitID = exitID;
    }

    public void GainXP(float amount)
    {
        currentXP += amount;
        int levelCount = 0;

        // Surplus XP carries over and can give several levels at once. At maxXP 10, holding 5 and
        // gaining 27 makes 32, which steps down to 22, 12 and 2. That adds 3 Conscience points and
        // leaves 2 XP.
        while (currentXP >= maxXP)
        {
            currentXP -= maxXP;
            Conscience += 1;
            levelCount++;
        }

        if (levelCount > 0)
        {
            // The level popup shows only when at least one level was gained, while the XP bar
            // updates on every call.
            UIManager.Instance.ShowXPGain(levelCount);
        }

        UIManager.Instance.UpdateXPUI();
    }

    public void CollectMaterial(MaterialType type, int amount)
    {
        switch (type)
        {
            case MaterialType.Paper:
                Paper += amount;
                break;
            case MaterialType.Metal:
                Metal += amount;
                break;
            case MaterialType.Plastic:
                Plastic += amount;
                break;
            case MaterialType.Circuits:
                Circuits += amount;
                break;
            case MaterialType.Glass:
                Glass += amount;
                break;
        }

        // The UI gets the enum name, such as Paper, with the amount added.
        UIManager.Instance.ShowMaterialGain(type.ToString(), amount);
    }

    public int GetMaterialAmount(string materialName)
    {
        // Unknown names give 0.
        switch (materialName.ToLower())
        {
            case "paper": return Paper;
            case "plastic": return Plastic;
            case "metal": return Metal;
            case "circuits": return Circuits;
            case "glass": return Glass;
            default: return 0;
        }
    }

    public void RemoveMaterial(string materialName, int amount)
    {
        switch (materialName.ToLower())
        {
            case "paper":
                // Amounts are clamped at zero, so 3 paper minus 5 gives 0, not -2. Unknown names
                // change nothing, but the material texts still refresh.
                Paper = Mathf.Max(0, Paper - amount);
                break;
            case "plastic":
                Plastic = Mathf.Max(0, Plastic - amount);
                break;
            case "metal":
                Metal = Mathf.Max(0, Metal - amount);
                break;
            case "circuits":
                Circuits = Mathf.Max(0, Circuits - amount);
                break;
            case "glass":
                Glass = Mathf.Max(0, Glass - amount);
                break;
        }

        UIManager.Instance.UpdateMaterialTexts();
    }

    public void AddConsciousnessPoint(int amount)
    {
        Conscience += amount;
        UIManager.Instance.UpdateXPText();
    }

    public void UpgradeAttribute(string attributeName, int amount)
    {
        switch (attributeName.ToLower())
        {
            case "health":
                // Current health rises with the cap, so 7 of 10 plus 2 becomes 9 of 12.
                MaxHealth += amount;
                Health += amount;
                break;
            case "defense":
                Defense += amount;
                break;
            case "damage":
                Damage += amount;
                break;
            case "speed":
                Speed += amount;
                break;
            case "fury":
                Fury += amount;
                break;
        }

        // Refreshes the upgrade texts even when the attribute name matched no case.
        UpgradeSystem.Instance.UpdateTexts();
    }
}
