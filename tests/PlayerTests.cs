/*
 * Plays the Tribe scene through Host's simulated frames and keys and checks the player: isometric
 * walking, jumping and spawn placement, dash charges, damage with its invulnerability window and
 * death reload, XP levels, form pickups, upgrades in the zone, and UpgradeAttribute. Assertions
 * read state through Player_Manager.instance and Player_Inventory.Instance. Parallel test runs are
 * turned off for the whole assembly, because every test drives the same scene, singletons and
 * engine statics.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Style = Player_Inventory.AttackStyleType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerTests
{
    static Transform Player => Player_Manager.instance.transform;

    static float Moved(int frames, params KeyCode[] keys)
    {
        Vector3 from = Player.position;
        Host.Hold(frames, keys);
        return Vector3.Distance(from, Player.position);
    }

    static string Text(string name) => Host.Find(name).GetComponent<TMP_Text>().text;

    [Fact]
    public void KeysWalkAndTurnIsometricallyOnTheGroundSpaceJumpsAndTheLastExitPlacesThePlayer()
    {
        Host.Start("Tribe");
        Transform player = Host.Find("Player").transform;
        // The player is moved off before the first frame runs, and that frame must put it back at
        // the spawn for LastExitID.
        player.position = new Vector3(5f, 0f, 5f);
        Host.Wait(1);
        Assert.Equal(Vector3.zero, player.position); // Spawn0, as LastExitID is 0

        // W walks the (1,0,1) diagonal, so 30 frames give 2.5 units with x equal to z, and the
        // player faces that way.
        Host.Hold(30, KeyCode.W);
        Assert.Equal(2.5f, player.position.magnitude, 2);
        Assert.Equal(player.position.x, player.position.z, 3);
        Assert.InRange(Vector3.Angle(player.forward, new Vector3(1f, 0f, 1f)), 0f, 2f);
        Assert.Equal(0f, player.position.y, 3);
        Assert.True(player.GetComponent<CharacterController>().isGrounded);

        // One frame of Space starts a jump; the peak must fall between 1 and 3 units, and the
        // player must land at y 0 within 80 frames.
        Host.Hold(1, KeyCode.Space);
        float top = 0f;
        for (int i = 0; i < 80; i++)
        {
            Host.Wait(1);
            top = Mathf.Max(top, player.position.y);
        }
        Assert.InRange(top, 1f, 3f);
        Assert.Equal(0f, player.position.y, 3);
        Assert.True(player.GetComponent<CharacterController>().isGrounded);

        // Coming back from the Arena: its exit saves ID 1 and loads the Tribe.
        Player_Manager.instance.LastExitID = 1;
        SceneManager.LoadScene("Tribe");
        Host.Wait(2);
        // The reloaded scene's own player is dropped, and the kept transform goes to the spawn for
        // ID 1.
        Assert.Single(Host.FindAll("Player"));
        Assert.Same(player, Player);
        Assert.Equal(new Vector3(0f, 0f, 11f), player.position);
    }

    static float Dash(KeyCode a, KeyCode b)
    {
        Vector3 from = Player.position;
        Host.Hold(1, a, b, KeyCode.LeftShift);
        Host.Hold(14, a, b);
        return Vector3.Distance(from, Player.position);
    }

    [Fact]
    public void ThreeDashChargesAllComeBackAfterTheRechargeDelay()
    {
        Play.Tribe();
        for (int round = 0; round < 2; round++)
        {
            // A dash carries 4 units on top of the 1.5 walked in these frames.
            Assert.InRange(Dash(KeyCode.A, KeyCode.S), 5f, 6f);
            Assert.InRange(Dash(KeyCode.W, KeyCode.D), 5f, 6f);
            Assert.InRange(Dash(KeyCode.A, KeyCode.S), 5f, 6f);
            // A fourth dash in a row has no charge left, so only the walk remains; 70 idle frames
            // then refill all three charges for the second round.
            Assert.InRange(Dash(KeyCode.W, KeyCode.D), 1f, 2f);
            Host.Wait(70);
        }
    }

    [Fact]
    public void AHitHurtsTintsAndFlashesOncePerWindowEnemyTouchHurtsAndDeathReloads()
    {
        Player_Manager pm = Play.Tribe();
        Material body = pm.renderers[0].materials[0], outline = pm.renderers[2].materials[0];
        Color skin = body.color;
        Image flash = Host.Find("ScreenFlash").GetComponent<Image>();
        Assert.Equal(0f, flash.color.a);

        // The second hit falls inside the first one's invulnerability window, so 10 - 3 gives 7.
        pm.TakeDamage(3);
        pm.TakeDamage(3);
        Assert.Equal(7, pm.Health);
        ColorUtility.TryParseHtmlString(pm.hexColor, out Color tint);
        Assert.Equal(tint, body.color);
        Assert.Equal(Color.black, outline.color);
        Host.Wait(1);
        Assert.True(flash.color.a > 0.9f);

        // 95 frames outlast the window, so the skin colour is back and the flash is gone.
        Host.Wait(95);
        Assert.False(pm.IsInvulnerable());
        Assert.Equal(skin, body.color);
        Assert.Equal(0f, flash.color.a);

        // The invulnerability pulse blends the body toward its material, then puts the skin back.
        PlayerDamageFeedback feedback = flash.GetComponent<PlayerDamageFeedback>();
        // pulseMaterial is private, so reflection sets a cyan one to make the blend visible
        // against the skin.
        typeof(PlayerDamageFeedback).GetField("pulseMaterial", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(feedback, new Material("Pulse", "_Color") { color = Color.cyan });
        feedback.TriggerInvulnerabilityFeedback(0.5f);
        Host.Wait(10);
        Assert.NotEqual(skin, pm.renderers[0].material.color);
        Host.Wait(30);
        Assert.Equal(skin, pm.renderers[0].material.color);

        Vector3 enemy = Host.Find("Patroller").transform.position;
        // One frame on the patroller costs 1 health, taking it from 7 to 6, and opens a new
        // window.
        Player.position = new Vector3(enemy.x, 0f, enemy.z);
        Host.Wait(1);
        Player.position = Vector3.zero;
        Assert.Equal(6, pm.Health);
        Assert.True(pm.IsInvulnerable());

        Host.Wait(95);
        GameObject ground = Host.Find("Ground");
        Player.position = new Vector3(3f, 0f, 3f);
        // Lethal damage reloads the Tribe: the old Ground is destroyed, a new one exists, and
        // build index 2 is active.
        pm.TakeDamage(pm.Health);
        Host.Wait(1);
        Assert.True(ground == null);
        Assert.NotEmpty(Host.FindAll("Ground"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // The dead player is dropped: the reloaded scene's own one starts at Spawn0 with full health.
        Assert.True(pm == null);
        Assert.Equal((10, Vector3.zero), (Player_Manager.instance.Health, Player.position));

        Host.Wait(1);
        pm = Player_Manager.instance;
        pm.Health = 1;
        enemy = Host.Find("Patroller").transform.position;
        // At 1 health a patroller touch is fatal as well, and the reload brings the same fresh
        // player.
        Player.position = new Vector3(enemy.x, 0f, enemy.z);
        Host.Wait(2);
        Assert.True(pm == null);
        Assert.Equal((10, Vector3.zero), (Player_Manager.instance.Health, Player.position));
    }

    [Fact]
    public void XPGainsLevelUpCarryTheRemainderAndShowOnTheHud()
    {
        Player_Manager pm = Play.Tribe();
        // 8 XP is short of the 10 the bar holds, so there is no level and no XPGain popup.
        pm.GainXP(8f);
        Assert.Equal(0, pm.Conscience);
        Assert.Empty(Host.FindAll("XPGain"));

        // 33 XP in all makes three levels of 10 with 3 carried over; the gain text reads the old
        // level plus the levels gained.
        pm.GainXP(25f);
        Assert.Equal(3, pm.Conscience);
        Assert.Equal(3f, pm.currentXP, 3);
        Slider bar = Host.Find("XPBar").GetComponent<Slider>();
        Assert.Equal(10f, bar.maxValue);
        Assert.Equal(3f, bar.value, 3);
        Assert.Equal("3", Text("XPText"));
        Assert.Equal("0 + 3", Text("XPGainText"));
        Host.Wait(20);
        Assert.True(Host.Find("XPGain").GetComponent<CanvasGroup>().alpha > 0.5f);
    }

    [Fact]
    public void PickupsUnlockAndEquipTheFormsTheyNameAndLockedFormsAreRefused()
    {
        Play.Tribe();
        Player_Inventory inventory = Player_Inventory.Instance;
        Host.Find("UnlockItem").GetComponent<AnimalUnlockItem>().animalToUnlock = "Sucuri";
        AnimalEquipItem equip = Host.Find("EquipItem").GetComponent<AnimalEquipItem>();
        equip.attackType = Style.Heavy;
        equip.animalToEquip = "Sucuri";

        // A form that is not yet unlocked is refused, and Default stays.
        inventory.EquipAnimalForm(Style.Heavy, "Sucuri");
        Assert.Equal("Default", inventory.GetEquippedAnimalForm(Style.Heavy));

        // Walking right for 110 frames crosses both pickups, which are consumed; only the heavy
        // style changes.
        Host.Hold(110, KeyCode.D);
        Assert.Empty(Host.FindAll("UnlockItem"));
        Assert.Empty(Host.FindAll("EquipItem"));
        Assert.Equal("Sucuri", inventory.GetEquippedAnimalForm(Style.Heavy));
        Assert.Equal("Default", inventory.GetEquippedAnimalForm(Style.Light));
    }

    [Fact]
    public void UpgradesInTheZoneCostTheirLevelAndRaiseHealthSpeedAndDamage()
    {
        Player_Manager pm = Play.Tribe();
        pm.Conscience = 5;
        // Outside the zone the canvas opens but HealthButton refuses the click, and a second Tab
        // closes it with Conscience unchanged.
        Host.Hold(1, KeyCode.Tab);
        Assert.Single(Host.FindAll("UpgradeCanvas"));
        Assert.False(Host.Click("HealthButton"));
        Host.Wait(1);
        Host.Hold(1, KeyCode.Tab);
        Assert.Empty(Host.FindAll("UpgradeCanvas"));
        Assert.Equal(5, pm.Conscience);

        // Base speed is measured while walking left; 25 more frames of A then reach the zone.
        float slow = Moved(20, KeyCode.A);
        Host.Hold(25, KeyCode.A);
        Assert.True(Host.Find("HealthButton").GetComponent<Button>().interactable);
        // Each upgrade costs its current level: health at 1 and 2, speed at 1 and damage at 1
        // spend all 5, so the second damage click is refused. Two health levels of +5 each give
        // 20.
        Assert.True(Host.Click("HealthButton"));
        Assert.True(Host.Click("HealthButton"));
        Host.Click("SpeedButton");
        Host.Click("DamageButton");
        Host.Click("DamageButton");
        Assert.Equal(0, pm.Conscience);
        Assert.Equal(20, pm.MaxHealth);
        Assert.Equal(20, pm.Health);
        Assert.Equal(5.5f, pm.Speed);
        Assert.Equal(2, pm.Damage);
        Assert.Equal("Vida: Nível 3 | Custo: 3", Text("HealthText"));
        Assert.Equal("0", Text("XPText"));

        Host.Hover("SpeedText");
        Assert.StartsWith("Aumenta a velocidade de movimento.\nNível atual: 2", Text("DescriptionText"));

        // Speed 5.5 against the base 5 stretches the same 20 frames by 1.1.
        Assert.Equal(slow * 1.1f, Moved(20, KeyCode.D), 3);
    }

    [Fact]
    public void UpgradeAttributeMatchesAnyCaseRaisesMaxAndCurrentHealthAndIgnoresUnknownNames()
    {
        Player_Manager pm = Play.Tribe();
        pm.Health = 4;
        // Health raises the max from 10 to 13 and current health from 4 to 7; the unknown name
        // does nothing, and SPEED still matches.
        pm.UpgradeAttribute("Health", 3);
        pm.UpgradeAttribute("mana", 9);
        pm.UpgradeAttribute("SPEED", 1);
        Assert.Equal(13, pm.MaxHealth);
        Assert.Equal(7, pm.Health);
        Assert.Equal(6f, pm.Speed);
        Assert.Equal(1, pm.Damage);
    }
}
