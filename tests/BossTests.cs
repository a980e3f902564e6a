/*
 * Drives the Arena's boss fight step by step through Host and checks the boss's phases, shield,
 * waves, dashes, faces and death, plus BossStateMachine on its own. Most tests begin with Arrange,
 * which forces an awake boss into a chosen phase and health and then lands one hit, so the phase
 * change under test is set off by that hit. The static properties are re-evaluated on every read,
 * so they see objects spawned or destroyed since the last read. Holding K is how the tests clear a
 * wave: afterwards they expect currentEnemies empty and no Enemy_Manager left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;
using Phase = ChaosPrinterBoss.BossPhase;
using FaceState = BossFaceAnimator.BossFaceState;

public class BossTests
{
    static ChaosPrinterBoss Boss => Host.Find("Boss").GetComponent<ChaosPrinterBoss>();
    static Transform P => Player_Manager.instance.transform;
    /// <summary>
    /// True only when exactly one BossShield exists.
    /// </summary>
    static bool Shield => Host.FindAll("BossShield").Count == 1;
    /// <summary>
    /// Counts every Enemy_Manager in the scene, not only the ones listed in the boss's
    /// currentEnemies.
    /// </summary>
    static int Live => UnityEngine.Object.FindObjectsByType<Enemy_Manager>(FindObjectsSortMode.None).Length;
    /// <summary>
    /// Checks the current state of layer 0 of the BossFace Animator. The tests use "takeDamage" for
    /// the short damage flash and "TakeDamage" for the face set directly, as two separate names.
    /// </summary>
    static bool Face(string state) => Host.Find("BossFace").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>A light attack from just south of the boss (a teleport), with this damage.</summary>
    static void Hit(int damage = 1)
    {
        Player_Manager.instance.Damage = damage;
        // Placed 2.2 units south of wherever the boss now stands, so the light attack reaches it.
        P.position = Boss.transform.position + new Vector3(0f, 0f, -2.2f);
        // A short press of the left button, then one more wait so the hit's effects are visible to
        // the caller's assertions.
        Host.Hold(3, KeyCode.Mouse0);
        Host.Wait(1);
    }

    /// <summary>An awake boss in this phase with this health, then a hit of this damage.</summary>
    static ChaosPrinterBoss Arrange(Phase phase, float health, int damage = 1)
    {
        Tribe(); // the Arena is reached from the Tribe, whose player is kept
        SceneManager.LoadScene("Arena");
        Host.Wait(2);
        ChaosPrinterBoss boss = Boss;
        // These fields are set directly, skipping the waking hit and the earlier phases. The
        // health passed in is chosen so that the hit below moves the boss on: for example, Phase2
        // at 201 and a hit of 1 leaves 200, which the tests expect to be Phase3.
        boss.isAwakened = true;
        boss.currentPhase = phase;
        boss.CurrentHealth = health;
        Hit(damage);
        return boss;
    }

    [Fact]
    public void FirstHitWakesWithoutDamageThenPhaseOneWaveShieldsUntilKClearsItForAVulnerableWindow()
    {
        // Starting straight in the Arena, the boss must be asleep with its health bar hidden
        // (alpha 0), no shield up and no entry barrier yet.
        Host.Start("Arena");
        Host.Wait(1);
        ChaosPrinterBoss boss = Boss;
        CanvasGroup bar = Host.Find("BossHealthUI").GetComponent<CanvasGroup>();
        Assert.True(Face("Sleep") && !boss.isAwakened && bar.alpha == 0f && !Shield);
        Assert.Empty(Host.FindAll("EntryBarrier"));

        // The waking hit deals no damage: health stays 300. It does raise the shield, close the
        // entry barrier and start the bar's fade-in, which is only partway after one step and full
        // after 60 more.
        Hit();
        Assert.True(boss.isAwakened && Shield && !boss.isVulnerable && Face("Load"));
        Assert.Equal(300f, boss.CurrentHealth);
        Assert.Single(Host.FindAll("EntryBarrier"));
        Assert.InRange(bar.alpha, 0.01f, 0.2f);
        Host.Wait(60);
        Assert.Equal(1f, bar.alpha);
        Hit();
        Assert.Equal(300f, boss.CurrentHealth); // shielded while loading

        // The first enemy must appear between 170 and 200 steps after the wake, and by then the
        // face has turned Angry.
        Assert.InRange(Until(() => boss.currentEnemies.Count > 0, 300), 170, 200);
        Assert.True(Face("Angry"));
        Until(() => boss.currentEnemies.Count == 5, 100);
        // Once the wave reaches five, the extra 30 waits check that no more spawn and that the
        // shield holds while they live.
        Host.Wait(30);
        Assert.True(Shield && Live == 5);
        // 99 damage kills one wave member outright, so that its XP can be checked.
        boss.currentEnemies[0].GetComponent<Enemy_Manager>().TakeDamage(99);
        Host.Wait(1);
        Assert.Equal("1", Host.Find("XPText").GetComponent<TMPro.TMP_Text>().text); // a kill's XP, as in the Tribe

        // After K, currentEnemies is empty, no Enemy_Manager survives and the shield is down for
        // the vulnerable window.
        Host.Hold(1, KeyCode.K);
        Host.Wait(2);
        Assert.True(boss.currentEnemies.Count == 0 && Live == 0 && boss.isVulnerable && !Shield);
        Hit(7);
        boss.TakeDamage(); // a second hit within the first one's shake
        // The expected 286 is 300 less two hits of 7, so a second hit during the first hit's shake
        // still counts.
        Assert.Equal(286f, boss.CurrentHealth);
        Assert.True(Face("takeDamage"));
        // The damage flash ends within 8 waits, and the face goes back to Angry.
        Host.Wait(8);
        Assert.True(Face("Angry"));
        // 278 waits after the hit the boss is still vulnerable, the bar is filled to 286/300
        // (about 0.953) and the boss's visual is back at rest. Within 20 more waits the shield is
        // back up.
        Host.Wait(270);
        Assert.True(boss.isVulnerable);
        Assert.Equal(286f / 300f, Host.Find("BossHealthFill").GetComponent<Image>().fillAmount, 3);
        Assert.True(Host.Find("BossVisual").transform.localPosition.magnitude < 1e-4f); // back at rest on its body
        Host.Wait(20);
        Assert.True(Shield && !boss.isVulnerable);
    }

    [Fact]
    public void PhaseTwoBacksAwayDashesToCentreFromAWallWithShieldKnockbackAndIsStunnedAfterItsWave()
    {
        ChaosPrinterBoss boss = Arrange(Phase.Phase1, 300f, 200);
        Assert.Equal(100f, boss.CurrentHealth);
        Assert.Equal(Phase.Phase2, boss.currentPhase); // a huge hit moves one phase only
        Assert.True(Shield);

        // In Phase2 the boss first backs away with the Scare face, its z passing 4.1 after 240 to
        // 270 steps. Its dash starts only once it is beyond z 9.5, near the wall.
        Assert.InRange(Until(() => boss.transform.position.z > 4.1f, 300), 240, 270);
        Assert.True(Face("Scare"));
        Until(() => boss.isDashing, 200);
        Assert.True(boss.transform.position.z > 9.5f);
        // The loop keeps the player's highest y and whether Player_Movement was ever switched off
        // during the dash, because both effects may be over by the time the dash ends.
        float top = 0f;
        bool stunned = false;
        Until(() =>
        {
            top = Mathf.Max(top, P.position.y);
            stunned |= !P.GetComponent<Player_Movement>().enabled;
            return !boss.isDashing;
        }, 200);
        // The dash must end within half a unit of ArenaCenter. A top height above 1 shows that the
        // player was thrown upward by the knockback.
        Assert.True(Vector3.Distance(boss.transform.position, Host.Find("ArenaCenter").transform.position) < 0.5f);
        Assert.True(top > 1f);

        Host.Hold(1, KeyCode.K);
        Until(() => boss.isVulnerable, 40);
        // stunned keeps being ORed, so a stun seen during the dash or one seen only now both
        // count.
        Until(() => stunned |= !P.GetComponent<Player_Movement>().enabled, 40);
        Assert.True(stunned && !Shield && Face("Stun"));
        // Two positions taken 60 waits apart must match: the stunned boss does not move at all.
        Host.Wait(60);
        Vector3 at = boss.transform.position;
        Host.Wait(60);
        Assert.Equal(at, boss.transform.position);
        // At 100 health, already below the 200 that sets off Phase3 in the next test, this single
        // hit moves the boss on.
        Hit();
        Assert.Equal(Phase.Phase3, boss.currentPhase);
    }

    [Fact]
    public void PhaseThreeDashesThreeTimesLeavingDamageTrailsThenOverheats()
    {
        // 201 less one hit is 200, which is expected to trigger Phase3.
        ChaosPrinterBoss boss = Arrange(Phase.Phase2, 201f);
        Assert.Equal(Phase.Phase3, boss.currentPhase);
        Assert.InRange(Until(() => boss.isDashing, 600), 540, 560); // after the loading delay and the phase's 5 s pause
        // The boss is already vulnerable while it dashes in this phase.
        Assert.True(boss.isVulnerable);
        GameObject trail = null;
        // A trail more than 4 units from the boss was left behind on its path. Standing on it
        // costs exactly 1 health within 2 waits.
        Until(() => (trail = Host.FindAll("DashTrail(Clone)").Find(t => Vector3.Distance(t.transform.position, boss.transform.position) > 4f)) != null, 60);
        int health = Player_Manager.instance.Health;
        P.position = trail.transform.position;
        Host.Wait(2);
        Assert.Equal(health - 1, Player_Manager.instance.Health);

        // Dashes are counted on each rising edge of isDashing. The count starts at 1 because the
        // first dash is already under way, and three dashes are expected before the Stun face.
        int dashes = 1;
        bool wasDashing = true;
        Until(() =>
        {
            dashes += boss.isDashing && !wasDashing ? 1 : 0;
            wasDashing = boss.isDashing;
            return Face("Stun");
        }, 300);
        Assert.Equal(3, dashes);
        Assert.True(!boss.isDashing && !Shield && Face("Stun"));
        // The stun outlasts 340 waits with no dash, and the next dash starts within the following
        // 40.
        Host.Wait(340);
        Assert.False(boss.isDashing);
        Until(() => boss.isDashing, 40);
    }

    [Fact]
    public void PhaseFourCyclesGrowByOneDashAndOneEnemyPerDash()
    {
        // 151 less one hit is 150, which is expected to trigger Phase4.
        ChaosPrinterBoss boss = Arrange(Phase.Phase3, 151f);
        Assert.Equal(Phase.Phase4, boss.currentPhase);
        Assert.InRange(Until(() => boss.isDashing, 600), 540, 560);
        Until(() => !boss.isDashing, 100);
        Host.Wait(3);
        // Once the first dash ends, 4 enemies are listed and the boss is vulnerable and stunned. K
        // then clears them.
        Assert.Equal(4, boss.currentEnemies.Count);
        Assert.True(boss.isVulnerable && Face("Stun"));
        Host.Hold(1, KeyCode.K);

        // The next cycle starts dashing 340 to 370 steps after K.
        Assert.InRange(Until(() => boss.isDashing, 400), 340, 370);
        Until(() => boss.currentEnemies.Count > 0, 100);
        Host.Wait(3);
        // 5 enemies are listed while that cycle's first dash continues. After its second dash the
        // count reaches 10, so enemies pile up across the dashes of one cycle.
        Assert.Equal(5, boss.currentEnemies.Count);
        Assert.True(boss.isDashing); // the second dash of the cycle
        Until(() => !boss.isDashing, 100);
        Host.Wait(3);
        Assert.Equal(10, boss.currentEnemies.Count);
        // 300 waits later the cycle has ended in Stun, not in a third dash.
        Host.Wait(300);
        Assert.True(!boss.isDashing && Face("Stun"));
    }

    [Fact]
    public void BodyDashKnockbackThrowsHurtsAndStunsThePlayerThenMovementReturns()
    {
        // The boss is in Phase3 (201 less 1). Waiting until it has moved more than a unit catches
        // it in motion.
        ChaosPrinterBoss boss = Arrange(Phase.Phase2, 201f);
        Vector3 start = boss.transform.position;
        Until(() => Vector3.Distance(start, boss.transform.position) > 1f, 600);
        Vector3 ahead = -boss.transform.forward; // the model faces backwards
        // 2.6 units ahead along the way it is heading puts the player in its path.
        P.position = boss.transform.position + ahead * 2.6f; // in its way
        Vector3 from = P.position;
        int health = Player_Manager.instance.Health;
        Player_Movement movement = P.GetComponent<Player_Movement>();
        Until(() => !movement.enabled, 40);
        P.GetComponent<Player_StunHandler>().Stun(1.2f); // a second stun during the first
        // The expected total loss is 3 health, even with the second stun called during the first.
        Assert.Equal(health - 3, Player_Manager.instance.Health);
        Assert.False(P.GetComponent<CharacterController>().enabled);
        Vector3 thrown = P.position - from;
        // The horizontal throw must point within 30 degrees of the boss's heading, cover more than
        // a unit and lift the player above y 1.
        Assert.True(Vector3.Angle(new Vector3(thrown.x, 0f, thrown.z), ahead) < 30f && thrown.magnitude > 1f && P.position.y > 1f);

        Vector3 at = P.position;
        // The key is picked from the player's quadrant. At x = 3, z = 5 both signs are positive
        // and x is positive, so S. At x = 3, z = -5 the signs differ and x is positive, so A.
        KeyCode back = at.x > 0f == at.z > 0f ? (at.x > 0f ? KeyCode.S : KeyCode.W) : (at.x > 0f ? KeyCode.A : KeyCode.D); // toward the centre
        // Holding that key for 55 steps while stunned moves the player less than 2 units
        // horizontally, and movement stays off.
        Host.Hold(55, back);
        Assert.False(movement.enabled);
        Assert.True(Vector3.Distance(new Vector3(at.x, 0f, at.z), new Vector3(P.position.x, 0f, P.position.z)) < 2f);
        // Once movement is back, 45 steps on the same key carry the player more than 2.5 units,
        // showing that control has truly returned.
        Until(() => movement.enabled, 30);
        Host.Wait(20);
        at = P.position;
        Host.Hold(45, back);
        Assert.True(Vector3.Distance(at, P.position) > 2.5f);
    }

    [Fact]
    public void KillingHitEndsTheFightAndTheBossFallsThenTheExitOpens()
    {
        ChaosPrinterBoss boss = Arrange(Phase.Phase3, 151f);
        Until(() => boss.currentEnemies.Count > 0, 700); // after its first dash
        Host.Wait(3);
        // 150 damage takes the remaining 150 to 0 or below. The wave is cleared and the
        // NavMeshAgent is switched off straight away.
        Hit(150);
        Assert.True(boss.CurrentHealth <= 0f);
        Assert.True(boss.currentEnemies.Count == 0 && !boss.NavMeshAgent.enabled);
        // After 160 waits no enemy lives, the Die face shows and the boss has toppled so that its
        // up axis lies level. Exactly one DeathSmoke is spawned and the ExitBarrier is gone.
        Host.Wait(160);
        Assert.Equal(0, Live);
        Assert.True(Face("Die"));
        Assert.True(Mathf.Abs(boss.transform.up.y) < 0.01f); // toppled
        Assert.Single(Host.FindAll("DeathSmoke(Clone)"));
        Assert.Empty(Host.FindAll("ExitBarrier"));
        // A further hit of 5 leaves health unchanged, so the fallen boss takes no more damage.
        float left = boss.CurrentHealth;
        Hit(5);
        Assert.Equal(left, boss.CurrentHealth);
    }

    [Fact]
    public void TheFallenBossBlocksOnlyWhereItLiesSoThePlayerWalksPastItToTheExit()
    {
        Arrange(Phase.Phase1, 1f); // it dies where it slept and falls north, toward the gate
        Host.Hold(36, KeyCode.S, KeyCode.D); // south, out of its way
        Host.Hold(60, KeyCode.W, KeyCode.D); // east
        Host.Wait(70);
        Assert.True(Mathf.Abs(Boss.transform.up.y) < 0.01f);
        Host.Hold(120, KeyCode.S, KeyCode.A); // west, south of its body, across the line it lies along
        // Ending west of x -4 shows the player crossed the line of the body on its south side
        // without being blocked.
        Assert.True(P.position.x < -4f);
        Host.Hold(160, KeyCode.W, KeyCode.A); // north, up to the gate's wall
        Host.Hold(60, KeyCode.W, KeyCode.D); // east, to the gate
        Host.Hold(60, KeyCode.W, KeyCode.A);
        // Reaching the gate must make build index 2 the active scene.
        Until(() => SceneManager.GetActiveScene().buildIndex == 2, 200);
    }

    [Fact]
    public void FaceFlashReturnsToTheLastLastingFaceOnlyWhenAllowed()
    {
        Host.Start("Arena");
        Host.Wait(1);
        BossFaceAnimator face = Boss.faceAnimator;
        // Angry and then Loading are set. Loading is what shows, but Angry is the face a later
        // flash returns to.
        face.SetFace(FaceState.AngryFace);
        face.SetFace(FaceState.LoadingFace);
        Host.Wait(1);
        Assert.True(Face("Load"));
        face.SetTakeDamage();
        Assert.True(Face("takeDamage"));
        Host.Wait(8);
        Assert.True(Face("Angry")); // Loading does not last
        // When the condition returns false, the flash does not hand back, and takeDamage stays on.
        face.SetTakeDamage(() => false);
        Host.Wait(8);
        Assert.True(Face("takeDamage"));
        face.SetFace(FaceState.StunFace);
        face.SetFace(FaceState.TakeDamageFace);
        Host.Wait(1);
        Assert.True(Face("TakeDamage"));
        // After Stun and then TakeDamageFace, this flash returns to Stun, so a TakeDamageFace set
        // directly is not remembered as the face to return to.
        face.SetTakeDamage();
        face.SetFace(FaceState.TakeDamageFace);
        Host.Wait(8);
        Assert.True(Face("Stun"));
    }

    /// <summary>
    /// A plain class with no interface whose private Enter, Update and Exit log their calls, so
    /// BossStateMachine has to reach hooks like these without an interface.
    /// </summary>
    class LoggingState
    {
        public string name;
        public List<string> log;
        void Enter() => log.Add(name + " enter");
        void Update() => log.Add(name + " update");
        void Exit() => log.Add(name + " exit");
    }

    [Fact]
    public void StateMachineExitsTheOldStateEntersTheNewAndUpdatesTheCurrent()
    {
        List<string> log = new List<string>();
        BossStateMachine machine = new BossStateMachine();
        machine.Initialize(new LoggingState { name = "a", log = log });
        machine.Update();
        machine.ChangeState(new LoggingState { name = "b", log = log });
        machine.Update();
        // From the expected log: Initialize enters, Update updates, and ChangeState exits the old
        // state before entering the new one. A string with no hooks and null are accepted as
        // states and log nothing, but leaving b still logs b's exit.
        machine.ChangeState("no hooks");
        machine.Update();
        machine.ChangeState(null);
        machine.Update();
        Assert.Equal(new[] { "a enter", "a update", "a exit", "b enter", "b update", "b exit" }, log);
    }

    [Fact]
    public void InvulnerableStateShieldsTheBossForAWaveAndLowersTheShieldWhenCleared()
    {
        Host.Start("Arena");
        Host.Wait(1);
        ChaosPrinterBoss boss = Boss;
        BossStateMachine machine = new BossStateMachine();
        // Initializing the state raises the shield and makes the boss invulnerable at once, before
        // any Update.
        machine.Initialize(new InvulnerableState(boss, machine));
        Assert.True(Shield && !boss.isVulnerable);
        // 120 updates, each followed by a wait, let the wave of 5 spawn while the shield stays up.
        for (int i = 0; i < 120; i++)
        {
            machine.Update();
            Host.Wait(1);
        }
        Assert.Equal(5, Live);
        Assert.True(Shield);
        // After K, two updates with a wait between them lower the shield and make the boss
        // vulnerable.
        Host.Hold(1, KeyCode.K);
        machine.Update();
        Host.Wait(1);
        machine.Update();
        Assert.True(boss.isVulnerable && !Shield);
    }

    [Fact]
    public void ShieldDetailsTurnOppositeWaysAndItsEmissionPulses()
    {
        Host.Start("Arena");
        // 216 steps of W and A walk the player in from the start, and the attack tap that follows
        // wakes the boss so that the shield exists.
        Host.Hold(216, KeyCode.W, KeyCode.A);
        Assert.Single(Host.FindAll("EntryBarrier")); // the Boss_Barrier trigger on the way in
        Assert.InRange(P.position.z, 1.5f, 2.5f);
        Host.Hold(3, KeyCode.Mouse0);
        Host.Wait(2);
        Transform d1 = Host.Find("ShieldDetail1").transform, d2 = Host.Find("ShieldDetail2").transform;
        // Renderer.material returns the same per-renderer copy on every read, so mat shows any
        // later emission change made through material.
        Material mat = Host.Find("BossShield").GetComponent<Renderer>().material;
        Vector3 f1 = d1.forward, f2 = d2.forward;
        Color glow = mat.GetColor("_EmissionColor");
        Host.Wait(30);
        // Over 30 waits detail 1 turns 15 degrees about Y one way and detail 2 turns 15 degrees
        // the other way, both within half a degree.
        Assert.True(Vector3.Angle(Quaternion.Euler(0f, 15f, 0f) * f1, d1.forward) < 0.5f);
        Assert.True(Vector3.Angle(Quaternion.Euler(0f, -15f, 0f) * f2, d2.forward) < 0.5f);
        // The emission must have changed, with blue between 0.5 and 3.
        Assert.NotEqual(glow, mat.GetColor("_EmissionColor"));
        Assert.InRange(mat.GetColor("_EmissionColor").b, 0.5f, 3f);
    }
}
