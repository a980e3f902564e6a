/*
 * Plays the Tribe and Arena scenes through Host and checks the pause menu, NPC dialogue with its
 * speaker portraits, the quest board, scene exits that carry the kept player between scenes, and
 * the fire, water and see-through obstacle effects. The helpers read quest entries from the
 * board's UI: an entry is found by the text of its QuestName child, and its parts are found by
 * child name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class TribeTests
{
    /// <summary>
    /// Holds the key for one frame and then runs a frame with it released, so two Presses in a row
    /// are two separate key-downs.
    /// </summary>
    static void Press(KeyCode key)
    {
        Host.Hold(1, key);
        Host.Wait(1);
    }

    static Vector3 Pos(Player_Manager p) => p.transform.position;

    /// <summary>The entry (QuestElement copy) whose QuestName shows this name.</summary>
    static Transform Entry(string quest) =>
        Host.FindAll("QuestName").Single(n => n.GetComponent<TMP_Text>().text == quest).transform.parent;

    static GameObject Child(Transform entry, string name) => entry.Cast<Transform>().First(c => c.name == name).gameObject;

    static string Text(Transform entry, string child) => Child(entry, child).GetComponent<TMP_Text>().text;

    /// <summary>
    /// True when the click goes through; the tests use this to tell an enabled CompleteButton from
    /// a disabled one.
    /// </summary>
    static bool Complete(Transform entry) => Engine.Click(Child(entry, "CompleteButton"));

    [Fact]
    public void EscapePausesAndEscapeOrResumeGoesOnAndMainMenuLoadsSceneZero()
    {
        // PlayerPrefs go to a temp file so the menu's saved settings stay out of other runs.
        PlayerPrefs.FilePath = Path.GetTempFileName();
        Player_Manager p = Tribe();
        Assert.Empty(Host.FindAll("PauseCanvas"));
        Press(KeyCode.Escape);
        Assert.Single(Host.FindAll("PauseCanvas"));
        Assert.True(PauseMenu.Paused);
        Assert.Equal(0f, Time.timeScale);
        // With timeScale at 0, 30 frames of W leave the player at the origin.
        Host.Hold(30, KeyCode.W);
        Assert.Equal(Vector3.zero, Pos(p));

        Press(KeyCode.Escape);
        Assert.Empty(Host.FindAll("PauseCanvas"));
        Assert.False(PauseMenu.Paused);
        Assert.Equal(1f, Time.timeScale);

        Press(KeyCode.Escape);
        Assert.True(Host.Click("Resume"));
        Assert.Empty(Host.FindAll("PauseCanvas"));
        Assert.False(PauseMenu.Paused);
        Assert.Equal(1f, Time.timeScale);

        Press(KeyCode.Escape);
        Assert.True(Host.Click("Main Menu"));
        Host.Wait(1);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal((1f, false), (Time.timeScale, PauseMenu.Paused));
        // The kept player is dropped, so a new game starts with the Tribe's own at Spawn0.
        Assert.True(p == null);
        SceneManager.LoadScene("Tribe");
        Host.Wait(1);
        Assert.Equal((10, Vector3.zero), (Player_Manager.instance.Health, Pos(Player_Manager.instance)));
        File.Delete(PlayerPrefs.FilePath);
    }

    [Fact]
    public void FNearTheNpcRunsTheDialogueWithPortraitsAndLocksInput()
    {
        Player_Manager p = Tribe();
        DialogueManager d = DialogueManager.Instance;
        Animator npc = Host.Find("NPC").GetComponent<Animator>();
        // At the spawn the NPC is out of reach, so F starts nothing; 30 frames of W then bring the
        // player within reach.
        Press(KeyCode.F);
        Assert.False(d.IsDialogueActive);

        Host.Hold(30, KeyCode.W);
        string[] speakers = { "npc", "player", "npc" };
        for (int i = 0; i < 3; i++)
        {
            Press(KeyCode.F);
            Assert.True(d.dialogueBox.activeInHierarchy);
            Assert.Equal(npc.GetComponent<NPCTrigger>().dialogueData.sentences[i], d.dialogueText.text);
            GameObject on = speakers[i] == "npc" ? d.npcPortrait : d.playerPortrait;
            GameObject off = speakers[i] == "npc" ? d.playerPortrait : d.npcPortrait;
            // The speaking side is scaled to 1.2 and fully opaque, and the other side shrinks to
            // 0.8 at half alpha.
            Assert.Equal(Vector3.one * 1.2f, on.transform.localScale);
            Assert.Equal(Vector3.one * 0.8f, off.transform.localScale);
            Assert.Equal(1f, on.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(0.5f, off.GetComponent<CanvasGroup>().alpha);
            Assert.False(PlayerInputManager.Instance.inputsEnabled);
            Assert.True(npc.GetBool("isTalking"));
            // Input is off while a line shows, so holding S leaves the player in place.
            Vector3 at = Pos(p);
            Host.Hold(10, KeyCode.S);
            Assert.Equal(at, Pos(p));
        }

        // A fourth F past the last line closes the box, restores input and ends the NPC's
        // isTalking state.
        Press(KeyCode.F);
        Assert.False(d.dialogueBox.activeInHierarchy);
        Assert.False(d.IsDialogueActive);
        Assert.True(PlayerInputManager.Instance.inputsEnabled);
        Assert.False(npc.GetBool("isTalking"));
        Vector3 end = Pos(p);
        Host.Hold(10, KeyCode.S);
        Assert.NotEqual(end, Pos(p));
    }

    [Fact]
    public void DialogueSpeakerIsTheExactPrefixAndANewDialogueDropsTheOldLines()
    {
        Tribe();
        DialogueManager d = DialogueManager.Instance;
        DialogueData Lines(params string[] s)
        {
            DialogueData data = ScriptableObject.CreateInstance<DialogueData>();
            data.sentences = s;
            return data;
        }
        // The second StartDialogue must drop the first one's three lines.
        d.StartDialogue(Lines("Pajé: um", "Pajé: dois", "Pajé: três"));
        d.StartDialogue(Lines("Kanani: oi", "(o vento sopra)", "Pajé: Kanani: eco", "kanani: eco", "Pajé: fim"));
        // These are the expected speakers per line: a leading "Kanani: " marks the player, and the
        // narration line shows the player too, while "Pajé: Kanani: eco" and the lowercase
        // "kanani: eco" count as the NPC.
        foreach (char speaker in "PPNNN")
        {
            Assert.Equal(speaker == 'P' ? 1.2f : 0.8f, d.playerPortrait.transform.localScale.x);
            Assert.Equal(speaker == 'N' ? 1f : 0.5f, d.npcPortrait.GetComponent<CanvasGroup>().alpha);
            d.DisplayNextSentence();
        }
        // The fifth advance ends the dialogue and leaves the last full line in the text, prefix
        // included.
        Assert.False(d.IsDialogueActive);
        Assert.Equal("Pajé: fim", d.dialogueText.text);
    }

    [Fact]
    public void QuestsListRequirementsAndOnlyCompleteWithTheMaterials()
    {
        Player_Manager p = BackFromArena();
        p.CollectMaterial(Player_Manager.MaterialType.Paper, 3);
        p.CollectMaterial(Player_Manager.MaterialType.Metal, 1);
        p.CollectMaterial(Player_Manager.MaterialType.Plastic, 2);
        Assert.True(Host.Click("QuestButton"));
        Host.Wait(1);
        Transform paper = Entry("Papel da aldeia"), scrap = Entry("Sucata");
        Assert.Equal("Traga papel para reciclar.", Text(paper, "QuestDescription"));
        Assert.Equal("Papel: 3/3\n", Text(paper, "QuestRequirements"));
        Assert.Equal("metal: 1/2\nplastic: 2/2\n", Text(scrap, "QuestRequirements"));
        // Metal is at 1 of 2, so Sucata's button refuses the click.
        Assert.False(Complete(scrap));

        int conscience = p.Conscience;
        // Paper's reward is one Conscience given directly, which leaves XP at 0; only that entry
        // goes, and metal stays at 1.
        Assert.True(Complete(paper));
        Host.Wait(1);
        Assert.Equal(0, p.Paper);
        Assert.Equal(conscience + 1, p.Conscience);
        Assert.Equal(0f, p.currentXP);
        Assert.Equal(new[] { "Sucata" }, Host.FindAll("QuestName").Select(n => n.GetComponent<TMP_Text>().text));
        Assert.Equal(1, p.Metal);

        p.CollectMaterial(Player_Manager.MaterialType.Metal, 1);
        int damage = p.Damage;
        Host.Click("QuestButton");
        Host.Wait(1);
        // The second metal meets 2/2, so Sucata pays one Damage and spends both materials.
        Assert.True(Complete(Entry("Sucata")));
        Host.Wait(1);
        Assert.Equal(damage + 1, p.Damage);
        Assert.Equal((0, 0), (p.Metal, p.Plastic));
        Assert.Empty(Host.FindAll("QuestName"));
    }

    [Fact]
    public void QuestNamesIgnoreCaseAndAStaleButtonIsRechecked()
    {
        Player_Manager p = Tribe();
        QuestManager q = Host.Find("QuestBoard").GetComponent<QuestManager>();
        RecyclingQuest glass = ScriptableObject.CreateInstance<RecyclingQuest>();
        glass.questName = "Vidro";
        glass.rewardType = RecyclingQuest.RewardType.Conscience;
        glass.rewardAmount = 2;
        glass.requiredMaterials = new[] { new RecyclingQuest.MaterialRequirement { materialName = "GLASS", requiredAmount = 2 } };
        // The quest is added at run time with its material named GLASS, which must match Glass
        // regardless of case.
        q.activeQuests.Add(glass);
        p.CollectMaterial(Player_Manager.MaterialType.Glass, 2);
        Host.Click("QuestButton");
        Host.Wait(1);
        Assert.Equal("GLASS: 2/2\n", Text(Entry("Vidro"), "QuestRequirements"));
        GameObject button = Child(Entry("Vidro"), "CompleteButton");
        Assert.True(button.GetComponent<Button>().interactable);

        // Losing a glass after the list was built leaves the button enabled, but the click
        // rechecks the materials and neither pays nor removes the quest.
        p.RemoveMaterial("Glass", 1);
        int conscience = p.Conscience;
        Assert.True(Engine.Click(button));
        Host.Wait(1);
        Assert.Equal((1, conscience), (p.Glass, p.Conscience));
        Assert.Contains(glass, q.activeQuests);

        p.CollectMaterial(Player_Manager.MaterialType.Glass, 1);
        // With 2 glass again, TryCompleteQuest spends both and pays the 2 Conscience.
        q.TryCompleteQuest(glass);
        Assert.Equal((0, conscience + 2), (p.Glass, p.Conscience));
        Assert.DoesNotContain(glass, q.activeQuests);
    }

    [Fact]
    public void ExitWalksToTheGateLoadsArenaAtTheExitPointAndBackAtArenaArrival()
    {
        Player_Manager p = Tribe();
        p.transform.position = new Vector3(0f, 0f, 13f);
        // From z 13 the player walks into the exit: LastExitID becomes 1 while the Tribe, at index
        // 2, is still active.
        Host.Hold(40, KeyCode.W, KeyCode.A);
        Assert.Equal(1, p.LastExitID);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // The player then moves on by itself past z 18.85 at x 0 before the Arena, at index 3,
        // loads.
        Until(() => Pos(p).z > 18.85f, 200);
        Assert.Equal((2, 0f), (SceneManager.GetActiveScene().buildIndex, MathF.Round(Pos(p).x, 1)));
        Until(() => SceneManager.GetActiveScene().buildIndex == 3, 60);
        Host.Wait(1);
        // The kept player replaces the Arena's copy at the exit point (0,0,-15) and can still
        // walk.
        Assert.Same(p, Player_Manager.instance);
        Assert.Single(Host.FindAll("Player"));
        Assert.Equal(new Vector3(0f, 0f, -15f), Pos(p));
        Host.Hold(30, KeyCode.W);
        Assert.Equal(2.5f, Vector3.Distance(new Vector3(0f, 0f, -15f), Pos(p)), 2); // walks on after the exit

        // Set at z 13.5 in the Arena, the player is sent back to the Tribe within 300 frames and
        // placed at ArenaArrival.
        p.transform.position = new Vector3(0f, 0f, 13.5f);
        Until(() => SceneManager.GetActiveScene().buildIndex == 2, 300);
        Host.Wait(1);
        Assert.Same(p, Player_Manager.instance);
        Assert.Equal(Host.Find("ArenaArrival").transform.position, Pos(p));
        Host.Hold(30, KeyCode.W);
        Assert.Equal(2.5f, Vector3.Distance(Host.Find("ArenaArrival").transform.position, Pos(p)), 2);
    }

    [Fact]
    public void FireFlickersWaterWavesAndObstaclesInSightTurnTransparent()
    {
        Player_Manager p = BackFromArena();
        Light fire = Host.Find("Campfire").GetComponent<Light>();
        MeshFilter water = Host.Find("Water").GetComponent<MeshFilter>();
        var intensities = new HashSet<float>();
        var heights = new HashSet<float>();
        // Each frame the fire's intensity stays between 2 and 4 with the range 3 above it, and
        // water vertex 7 keeps x and z at 1 while its height stays within 0.3.
        for (int i = 0; i < 120; i++)
        {
            Host.Wait(1);
            Assert.InRange(fire.intensity, 2f, 4f);
            Assert.Equal(fire.intensity + 3f, fire.range, 3);
            intensities.Add(fire.intensity);
            Vector3 v = water.mesh.vertices[7];
            Assert.Equal((1f, 1f), (v.x, v.z));
            Assert.InRange(v.y, -0.3f, 0.3f);
            heights.Add(v.y);
        }
        // More than 10 distinct intensities, and heights going past 0.1 in each direction, show
        // that both keep changing.
        Assert.True(intensities.Count > 10);
        Assert.True(heights.Min() < -0.1f && heights.Max() > 0.1f);

        Renderer pillar = Host.Find("Pillar").GetComponent<Renderer>();
        // At the origin the Pillar is transparent; at (10,0,0) it has its own gray material, and
        // back at the origin it turns transparent again.
        Assert.StartsWith("Transparent", pillar.materials[0].name);
        p.transform.position = new Vector3(10f, 0f, 0f);
        Host.Wait(1);
        Assert.StartsWith("Pillar", pillar.materials[0].name);
        Assert.Equal(Color.gray, pillar.materials[0].color);
        p.transform.position = Vector3.zero;
        Host.Wait(1);
        Assert.StartsWith("Transparent", pillar.materials[0].name);
    }
}
