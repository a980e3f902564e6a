using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player, with its HUD as children so that they persist with it, and the pause menu; both
/// are made in every scene the player plays (a second player destroys itself through the singletons).
/// </summary>
public static partial class Scenes
{
    internal static GameObject Player(Vector3 position)
    {
        GameObject player = Obj("Player", null, position);
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        CharacterController controller = player.AddComponent<CharacterController>();
        // A centre at 1 with height 2 puts the capsule's bottom at the object's origin (1 - 2/2 =
        // 0).
        controller.center = new Vector3(0f, 1f, 0f);
        controller.height = 2f;
        Rigidbody rb = player.AddComponent<Rigidbody>();
        rb.linearDamping = 5f;

        // Three body renderers with their own materials; the outline keeps its colour when hit.
        string[] parts = { "Body", "Head", "Outline" };
        SkinnedMeshRenderer[] renderers = new SkinnedMeshRenderer[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // The parts stand 0.6 apart starting from 0.5: Body at 0.5, Head at 1.1, Outline at
            // 1.7.
            renderers[i] = Obj(parts[i], player.transform, new Vector3(0f, 0.5f + 0.6f * i, 0f)).AddComponent<SkinnedMeshRenderer>();
            Material m = new Material("Player " + parts[i], "_Color", "_Emission");
            // Index 2 is Outline, so reordering the parts changes which material is black.
            m.color = i == 2 ? Color.black : new Color(0.8f, 0.5f, 0.3f);
            renderers[i].materials = new[] { m };
        }
        Transform hitPoint = Obj("HitPoint", player.transform, new Vector3(0f, 1.2f, 0f)).transform;
        Transform attackPoint = Obj("AttackPoint", player.transform, new Vector3(0f, 1f, 0.8f)).transform;
        Transform feet = Obj("Feet", player.transform).transform;

        Animator animator = player.AddComponent<Animator>();
        animator.AddClip("Combo_1", 0.4f, "OpenComboWindow");
        animator.AddClip("Combo_2", 0.4f, "OpenComboWindow");
        animator.AddClip("Combo_3", 0.5f, "ResetCombo");
        PlayerAnimatorController animation = player.AddComponent<PlayerAnimatorController>();

        Player_Manager manager = player.AddComponent<Player_Manager>();
        manager.animatorController = animation;
        // Each script gets its own array of the same renderers, so replacing an entry in one array
        // leaves the others as they are. The damage feedback below takes the original array.
        manager.renderers = (Renderer[])renderers.Clone();
        manager.hitPointReference = hitPoint;

        Player_Movement movement = player.AddComponent<Player_Movement>();
        movement.rb = rb;
        movement.renderers = (Renderer[])renderers.Clone();
        movement.dustTrailPrefab = Engine.Prefab("Dust");
        movement.dustSpawnPoint = feet;
        // Set names the field in a string, so the compiler does not catch a renamed field.
        Set(movement, "hitPointReference", hitPoint);

        Player_Attack attack = player.AddComponent<Player_Attack>();
        attack.attackPoint = attackPoint;
        attack.rb = rb;
        GameObject shot = Engine.Prefab("PlayerShot");
        // The shot is a prefab: nothing in it runs or is found until it is copied.
        Paint(shot, Color.green);
        attack.rangedProjectile = shot.transform;

        player.AddComponent<PlayerDash>().rb = rb;
        player.AddComponent<Player_Inventory>();
        player.AddComponent<Player_StunHandler>();
        player.AddComponent<PlayerInputManager>();
        UpgradeSystem upgrades = player.AddComponent<UpgradeSystem>();

        // The HUD: bars, XP, the material gain panel.
        Transform hud = Ui("HUD", player.transform).transform;
        hud.gameObject.AddComponent<Canvas>();
        UIManager ui = hud.gameObject.AddComponent<UIManager>();
        ui.healthSlider = Slider("HealthBar", hud);
        ui.furySlider = Slider("FuryBar", hud);
        ui.xpSlider = Slider("XPBar", hud);
        ui.xpText = Text("XPText", hud, "0");
        GameObject xpGain = Ui("XPGain", hud);
        ui.xpGroup = xpGain.AddComponent<CanvasGroup>();
        ui.xpEffectText = Text("XPGainText", xpGain.transform);
        // The XP gain panel stays hidden until shown. UIManager reaches its group and text through
        // the fields above, since the Find calls skip inactive objects.
        xpGain.SetActive(false);
        Transform recycling = Ui("RecyclingPanel", hud).transform;
        ui.recyclingPanel = recycling.gameObject.AddComponent<CanvasGroup>();
        ui.paperText = Text("PaperText", recycling, "0");
        ui.metalText = Text("MetalText", recycling, "0");
        ui.plasticText = Text("PlasticText", recycling, "0");
        ui.circuitsText = Text("CircuitsText", recycling, "0");
        ui.glassText = Text("GlassText", recycling, "0");

        // The upgrade canvas: three buttons, their texts (hovered for the description).
        Transform canvas = Ui("UpgradeCanvas", hud).transform;
        upgrades.upgradeCanvas = canvas.gameObject;
        upgrades.healthButton = Button("HealthButton", canvas, upgrades.UpgradeHealth);
        upgrades.speedButton = Button("SpeedButton", canvas, upgrades.UpgradeSpeed);
        upgrades.damageButton = Button("DamageButton", canvas, upgrades.UpgradeDamage);
        upgrades.healthText = Hovered("HealthText", canvas, upgrades, "health");
        upgrades.speedText = Hovered("SpeedText", canvas, upgrades, "speed");
        upgrades.damageText = Hovered("DamageText", canvas, upgrades, "damage");
        upgrades.descriptionText = Text("DescriptionText", canvas);

        // The dialogue box (hidden until a dialogue starts) with the two portraits.
        GameObject dialogue = Ui("Dialogue", hud);
        DialogueManager dialogues = dialogue.AddComponent<DialogueManager>();
        GameObject box = Ui("DialogueBox", dialogue.transform);
        dialogues.dialogueBox = box;
        dialogues.dialogueText = Text("DialogueText", box.transform);
        dialogues.npcPortrait = Ui("NPCPortrait", box.transform);
        dialogues.playerPortrait = Ui("PlayerPortrait", box.transform);
        dialogues.npcPortrait.AddComponent<CanvasGroup>();
        dialogues.playerPortrait.AddComponent<CanvasGroup>();
        dialogues.NPC_name = "Pajé";
        dialogues.animatorController = animation;
        // Only the box is hidden. The DialogueManager sits on its active parent, so that script
        // keeps running.
        box.SetActive(false);

        // The red screen flash and its hit particles.
        GameObject flash = Ui("ScreenFlash", hud);
        // The flash is red with alpha 0, so it stays invisible until its alpha is raised.
        flash.AddComponent<Image>().color = new Color(1f, 0f, 0f, 0f);
        PlayerDamageFeedback feedback = flash.AddComponent<PlayerDamageFeedback>();
        Set(feedback, "screenFlash", flash.GetComponent<Image>());
        Set(feedback, "hitParticles", Engine.Prefab("HitParticles"));
        Set(feedback, "bodyRenderers", renderers);
        return player;
    }

    /// <summary>A text that shows an upgrade's description when the pointer enters it.</summary>
    static TMP_Text Hovered(string name, Transform parent, UpgradeSystem upgrades, string attribute)
    {
        TextMeshProUGUI text = Text(name, parent);
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        // The lambda keeps this call's attribute, so each text asks for its own description.
        entry.callback.AddListener(_ => upgrades.ShowDescription(attribute));
        text.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
        return text;
    }

    internal static GameObject PauseMenu()
    {
        GameObject root = Obj("PauseMenu");
        PauseMenu pause = root.AddComponent<PauseMenu>();
        GameObject canvas = Ui("PauseCanvas", root.transform);
        canvas.AddComponent<Canvas>();
        pause.PauseMenuCanvas = canvas;
        Button("Resume", canvas.transform, pause.Play);
        // This name holds a space, which Host's click command keeps as part of one name.
        Button("Main Menu", canvas.transform, pause.MainMenuButton);
        return root;
    }
}
