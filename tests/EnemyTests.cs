/*
 * Exercises the enemies of the Tribe scene along with the player's attacks. It covers the attack
 * forms and combo, kill rewards and paper drops, and how Spider, Crang, Dronex, Mosca, Patroller
 * and EnemyPlastic move and attack. Each test starts from Tribe(), then sets positions directly
 * and reads the results from health fills, Player_Manager, object counts and the Console output
 * captured by Log.
 */
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class EnemyTests
{
    static Player_Manager Pm => Player_Manager.instance;

    /// <summary>
    /// Writes a non-public instance field declared on the direct base class of o's runtime type. A
    /// field found only on the type itself or further up the hierarchy is not found, and SetValue
    /// is then called on null.
    /// </summary>
    static void Set(object o, string field, object v) =>
        o.GetType().BaseType.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, v);

    static float Fill(string enemy) => Host.Find(enemy + "Health").GetComponent<Image>().fillAmount;

    sealed class Log : IDisposable
    {
        readonly TextWriter originalOut = Console.Out;
        readonly StringWriter seen = new StringWriter();
        public Log() => Console.SetOut(seen);
        /// <summary>
        /// Counts occurrences of a substring in everything written so far: splitting on it gives
        /// one more piece than there are matches, so "Light Attack" also counts the lines "Light
        /// Attack with Onça-pintada".
        /// </summary>
        public int Count(string line) => seen.ToString().Split(line).Length - 1;
        public void Dispose() => Console.SetOut(originalOut);
    }

    /// <summary>
    /// y is always set to 0, and only x and z are taken.
    /// </summary>
    static void Teleport(GameObject go, float x, float z) => go.transform.position = new Vector3(x, 0f, z);

    [Fact]
    public void AttacksHitInRangeFlashAndPushUseEquippedFormsAndCountTheCombo()
    {
        GameObject player = Tribe().gameObject;
        using Log log = new Log();
        Teleport(player, 4f, -4f); // the unlock item, then the item equipping it for Light
        Host.Wait(2);
        Teleport(player, 7f, -7f);
        Host.Wait(2);
        GameObject crang = Host.Find("Crang");
        Teleport(player, crang.transform.position.x, crang.transform.position.z - 1.5f);
        Host.Wait(2); // it stops, the player in its range
        Vector3 at = crang.transform.position;
        Teleport(player, at.x, at.z - 1.5f);
        // at is read again just before the hit, so the push is measured from where Crang stood
        // when it was struck.
        Host.Hold(1, KeyCode.Mouse0);
        at = crang.transform.position;
        Host.Wait(1);
        // One light hit takes Crang's fill from 1 to 0.8 and leaves Dronex's full. It also tints
        // Crang's material to (1, 1, 0.7) and spawns one HitSpark.
        Assert.Equal(1, log.Count("Light Attack with Onça-pintada"));
        Assert.Equal(0.8f, Fill("Crang"), 3);
        Assert.Equal(1f, Fill("Dronex"));
        Assert.Equal(new Color(1f, 1f, 0.7f), crang.GetComponent<Renderer>().material.color);
        Assert.Single(Host.FindAll("HitSpark(Clone)"));
        Host.Wait(2);
        Assert.True(crang.transform.position.z > at.z + 0.1f); // pushed away from the player
        Host.Wait(12); // back where it stood, up to the first shake offset
        Assert.True((crang.transform.position - at).magnitude < 0.1f);
        // After the flash, Crang's colour returns to (1, 0.5, 0).
        Assert.Equal(new Color(1f, 0.5f, 0f), crang.GetComponent<Renderer>().material.color);
        PlayerAnimatorController animation = player.GetComponent<PlayerAnimatorController>();
        // Each connected light hit raises the Animator's ComboAtaque, from 1 to 2, and after 60
        // idle waits contador is back to 0.
        Assert.Equal(1, player.GetComponent<Animator>().GetInteger("ComboAtaque"));
        Host.Hold(1, KeyCode.Mouse0);
        Host.Wait(2);
        Assert.Equal(0.6f, Fill("Crang"), 3);
        Assert.Equal(2, player.GetComponent<Animator>().GetInteger("ComboAtaque"));
        Host.Wait(60);
        Assert.Equal(0, animation.contador); // the combo times out

        // A 40-step hold logs a Heavy Attack rather than a third light one, and Crang's fill stays
        // at 0.6.
        Host.Hold(40, KeyCode.Mouse0);
        Host.Wait(1);
        Assert.Equal(1, log.Count("Heavy Attack with Default"));
        Assert.Equal(2, log.Count("Light Attack"));
        Assert.Equal(0.6f, Fill("Crang"), 3);
        Host.Wait(25);
        Host.Hold(1, KeyCode.Mouse1);
        Assert.Equal(1, log.Count("Ranged Attack with Default"));
        Assert.Single(Host.FindAll("PlayerShot(Clone)"));
        Host.Wait(20);
        Host.Hold(1, KeyCode.R);
        Assert.Equal(1, log.Count("Fury Attack with Default"));
        Host.Wait(14);
        // Shift with the left button logs a Dash Attack.
        Host.Hold(1, KeyCode.LeftShift, KeyCode.Mouse0);
        Assert.Equal(1, log.Count("Dash Attack with Default"));
        Host.Wait(1);
        Assert.Equal(2, log.Count("Light Attack")); // its release charged no attack

        // Each combo step waits for the window that the last step's animation opens at its end.
        Animator animator = player.GetComponent<Animator>();
        // Waits the given steps, taps once, waits one more step and reports whether the Animator
        // is in the named state.
        bool Press(int after, string state)
        {
            Host.Wait(after);
            Host.Hold(1, KeyCode.Mouse0);
            Host.Wait(1);
            return animator.GetCurrentAnimatorStateInfo(0).IsName(state);
        }
        // Traced: 60 waits then a tap gives Combo_1, and 24 more give Combo_2. A tap 13 later
        // still leaves Combo_2, while a tap 12 after that, 25 after Combo_2 began, reaches
        // Combo_3.
        Assert.True(Press(60, "Combo_1"));
        Assert.True(Press(24, "Combo_2"));
        Assert.True(Press(13, "Combo_2")); // before Combo_2 has opened its window
        Assert.True(Press(12, "Combo_3"));
    }

    [Fact]
    public void KillGivesXpDropsAndExplosionOnceAndDropsAreCollectedIntoTheHud()
    {
        GameObject player = Tribe().gameObject;
        Enemy_Spider spider = Host.Find("Spider").GetComponent<Enemy_Spider>();
        // health is a private field on Enemy_Spider's base class, so setting it to 1 makes one hit
        // kill.
        Set(spider, "health", 1);
        Teleport(player, 25f, -1.5f);
        Host.Wait(1);
        Host.Hold(1, KeyCode.Mouse0);
        Host.Wait(1); // the kill frame: the spider's own Update sees health 0 after the hit
        Assert.True(spider == null);
        // The kill adds 1 to Conscience, leaves currentXP at 0, drops 3 PaperDrops and spawns one
        // Explosion.
        Assert.Equal(1, Pm.Conscience);
        Assert.Equal(0f, Pm.currentXP);
        Assert.Equal(3, Host.FindAll("PaperDrop(Clone)").Count);
        Assert.Single(Host.FindAll("Explosion(Clone)"));

        // Stepping 1.5 units north onto the drops collects all three. The text first reads "2 +
        // 1", the RecyclingPanel fades in past half alpha within 20 waits, and the text reads "3"
        // after 50 more.
        Teleport(player, 25f, 0f);
        Host.Wait(2);
        Assert.Equal(3, Pm.Paper);
        Assert.Empty(Host.FindAll("PaperDrop(Clone)"));
        TMP_Text paper = Host.Find("PaperText").GetComponent<TMP_Text>();
        Assert.Equal("2 + 1", paper.text);
        CanvasGroup panel = Host.Find("RecyclingPanel").GetComponent<CanvasGroup>();
        Host.Wait(20);
        Assert.True(panel.alpha > 0.5f);
        Host.Wait(50);
        Assert.Equal("3", paper.text);
    }

    [Fact]
    public void SpiderChasesAndOnlyItsLungeHurtsAndPushes()
    {
        GameObject player = Tribe().gameObject;
        GameObject spider = Host.Find("Spider");
        Rigidbody body = player.GetComponent<Rigidbody>();
        Host.Wait(60); // past its hit cooldown, counted from the start
        Vector3 from = spider.transform.position;
        // Placed 12 units west, the player is chased, and the spider moves more than a unit in 10
        // waits.
        Teleport(player, from.x - 12f, from.z);
        Host.Wait(10);
        Assert.True(spider.transform.position.x < from.x - 1f); // chasing, faster than it patrols
        // The lunge costs exactly 1 health and pushes the player west faster than 3 units per
        // second.
        Until(() => Pm.Health < 10, 60);
        Assert.Equal(9, Pm.Health);
        Assert.True(body.linearVelocity.x < -3f); // pushed away from the lunge
        Host.Wait(70); // past its hit cooldown, still in its attack cooldown
        Teleport(player, 0f, 0f);
        Host.Wait(1);
        body.linearVelocity = Vector3.zero;
        Vector3 at = spider.transform.position;
        // Standing 0.6 units from the spider after the lunge leaves the player's velocity near
        // zero.
        Teleport(player, at.x - 0.6f, at.z);
        Host.Wait(3);
        Assert.True(body.linearVelocity.magnitude < 0.1f); // a touch outside the lunge pushes nothing
    }

    [Fact]
    public void CrangStepsItsLegsThenThrowsTwoSawsThatHurtAndComeBack()
    {
        GameObject player = Tribe().gameObject;
        Transform[] legs = new Transform[4];
        Vector3[] planted = new Vector3[legs.Length];
        for (int i = 0; i < legs.Length; i++)
        {
            // Each leg target's starting position is kept, so that a step of more than a unit can
            // be detected.
            legs[i] = Host.Find("LegTarget" + i).transform;
            planted[i] = legs[i].position;
        }
        Host.Wait(60);
        Assert.Contains(legs, l => (l.position - planted[Array.IndexOf(legs, l)]).magnitude > 1f); // a step
        CrangLegController walker = Host.Find("Crang").GetComponent<CrangLegController>();
        // The test waits until a leg is mid-step (lerp above 0.2), then moves the player away so
        // Crang stops.
        Until(() => walker.legs.Exists(l => l.isMoving && l.lerp > 0.2f), 60);
        Vector3 at = Host.Find("Crang").transform.position;
        Teleport(player, at.x - 8f, at.z + 8f); // it stops with a foot in the air
        Host.Wait(20);
        // Within 20 waits every foot target is back on the ground at y 0.
        Assert.All(legs, l => Assert.Equal(0f, l.position.y, 3)); // every foot down on the ground
        // Two saws are thrown, at least one of them hurts, and both are gone within 300 waits.
        Until(() => Host.FindAll("Saw(Clone)").Count == 2, 90);
        Assert.True(Pm.Health < 10);
        Until(() => Host.FindAll("Saw(Clone)").Count == 0, 300);
    }

    [Fact]
    public void DronexBacksOffAndItsLaserHurtsButStopsAtAnObstacle()
    {
        GameObject player = Tribe().gameObject;
        GameObject dronex = Host.Find("Dronex");
        Vector3 at = dronex.transform.position;
        // way is 5 units along Dronex's patrol direction, which places the player in its path and
        // inside its safe distance.
        Vector3 way = (dronex.GetComponent<Enemy_Dronex>().walkPoint - at).normalized * 5f;
        Teleport(player, at.x + way.x, at.z + way.z); // on its patrol way, inside its safe distance
        Until(() => Pm.Health < 10, 60);
        // The laser leaves the player at 8 health.
        Assert.Equal(8, Pm.Health);
        float near = (dronex.transform.position - player.transform.position).magnitude;
        Host.Wait(30);
        // Within 30 waits Dronex is more than 0.8 units further from the player.
        Assert.True((dronex.transform.position - player.transform.position).magnitude > near + 0.8f); // backs off

        Until(() => !Pm.IsInvulnerable(), 120);
        dronex.transform.position = new Vector3(-4f, 0.1f, -16f); // the pillar stands between
        Teleport(player, -4f, 2f);
        // The test waits for the old shots to clear and a new one to appear. With the pillar
        // between them, the player is never hit again and every shot is gone within 60 waits.
        Until(() => Host.FindAll("Laser(Clone)").Count == 0, 100); // the last shot is gone
        Until(() => Host.FindAll("Laser(Clone)").Count > 0, 100);
        Host.Wait(60);
        Assert.Empty(Host.FindAll("Laser(Clone)"));
        Assert.Equal(8, Pm.Health);

        // A shot with a body of its own flies at its speed, not twice it.
        LaserProjectile shot = new GameObject("Shot", typeof(Rigidbody)).AddComponent<LaserProjectile>();
        // 30 waits carry this shot to x 3, to one decimal place.
        shot.Initialize(new Vector3(0f, 5f, 0f), new Vector3(10f, 5f, 0f), 6f, 5f);
        Host.Wait(30);
        Assert.Equal(3f, shot.transform.position.x, 1);
    }

    [Fact]
    public void MoscaFliesAtItsHeightToThePlayerAndHurtsOnContactWithACooldown()
    {
        GameObject player = Tribe().gameObject;
        using Log log = new Log();
        GameObject mosca = Host.Find("Mosca");
        mosca.transform.position = new Vector3(-50f, 5f, 50f);
        Teleport(player, -50f, 56f);
        Host.Wait(2);
        // Placed at height 5, Mosca drops to 2 within 2 waits and stays at 2 while it flies to the
        // player.
        Assert.Equal(2f, mosca.transform.position.y);
        Until(() => Pm.Health < 10, 120);
        Assert.Equal(9, Pm.Health);
        Assert.Equal(2f, mosca.transform.position.y);
        Assert.Equal(1, log.Count("Mosca causou"));
        for (int i = 0; i < 2; i++)
        {
            // On the first pass the player returns within the cooldown and no new hit is logged.
            // On the second pass, 60 waits later, a second hit is logged.
            Teleport(player, 0f, 0f); // out and back into it: within its cooldown, then after it
            Host.Wait(1);
            Teleport(player, mosca.transform.position.x, mosca.transform.position.z);
            Host.Wait(2);
            Assert.Equal(1 + i, log.Count("Mosca causou"));
            Host.Wait(60);
        }

        // A copy spawned after the player is destroyed still gets its agent.
        UnityEngine.Object.Destroy(player);
        Host.Wait(1);
        Enemy_MoscaBarata late = UnityEngine.Object.Instantiate(mosca).GetComponent<Enemy_MoscaBarata>();
        Host.Wait(2); // it starts with no player in the scene
        Assert.NotNull(late.agent);
    }

    [Fact]
    public void PatrollerPatrolsChasesAndDashesWithItsStateColours()
    {
        GameObject player = Tribe().gameObject;
        GameObject guard = Host.Find("Patroller");
        Color Colour() => guard.GetComponent<Renderer>().material.color;
        Vector3 start = guard.transform.position;
        Host.Wait(30);
        // White while patrolling, yellow once it chases a player 8 units north, then red with a
        // non-kinematic body moving faster than a unit per second while it dashes.
        Assert.Equal(Color.white, Colour());
        Assert.NotEqual(start, guard.transform.position);

        Vector3 at = guard.transform.position;
        Teleport(player, at.x, at.z + 8f);
        Host.Wait(10);
        Assert.Equal(Color.yellow, Colour());
        Assert.True(guard.transform.position.z > at.z + 0.3f);
        Rigidbody rb = guard.GetComponent<Rigidbody>();
        Until(() => Colour() == Color.red && !rb.isKinematic, 120);
        Assert.True(rb.linearVelocity.magnitude > 1f);
    }

    [Fact]
    public void EnemyPlasticRaisesOnDeathOnceItsHealthIsGone()
    {
        Tribe();
        EnemyPlastic plastic = new GameObject("Plastic").AddComponent<EnemyPlastic>();
        // With health 2, one hit raises no OnDeath. The second and third hits land in the same
        // step, before the destroy, yet OnDeath is raised only once and the object is then
        // destroyed.
        plastic.health = 2;
        int deaths = 0;
        plastic.OnDeath += () => deaths++;
        plastic.TakeDamage(1);
        Host.Wait(1);
        Assert.Equal(0, deaths);
        plastic.TakeDamage(1);
        plastic.TakeDamage(1); // before the destroy
        Host.Wait(1);
        Assert.Equal(1, deaths);
        Assert.True(plastic == null);
    }
}
