using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The boss arena: a 24 x 24 room (x and z from -12 to 12) between a south hall (the way in,
    /// closed behind the player by the entry barrier) and a north hall (the way back to "Tribe",
    /// behind the exit barrier that opens when the boss dies). The boss sleeps at (0, 0, 4).
    /// </summary>
    static void ArenaScene()
    {
        Box(Obj("ArenaGround", null, new Vector3(0f, -0.5f, 0f)), new Vector3(26f, 1f, 38f), "Ground");
        ArenaWall("WallWest", -12.5f, 0f, 1f, 38f);
        ArenaWall("WallEast", 12.5f, 0f, 1f, 38f);
        ArenaWall("WallSouth", 0f, -18.5f, 26f, 1f);
        ArenaWall("WallNorth", 0f, 18.5f, 26f, 1f);
        foreach (float z in new[] { -12f, 12f })
        {
            ArenaWall(z < 0 ? "WallSouthGateL" : "WallNorthGateL", -7f, z, 10f, 1f);
            ArenaWall(z < 0 ? "WallSouthGateR" : "WallNorthGateR", 7f, z, 10f, 1f);
        }
        GameObject entry = ArenaWall("EntryBarrier", 0f, -12f, 4f, 1f);
        entry.SetActive(false);
        GameObject exit = ArenaWall("ExitBarrier", 0f, 12f, 4f, 1f);

        Boss_Barrier barrier = Obj("BossBarrier", null, new Vector3(0f, 1f, -10f)).AddComponent<Boss_Barrier>();
        Box(barrier.gameObject, new Vector3(4f, 2f, 2f), null, true);
        barrier.entryBarrier = entry;
        barrier.exitBarrier = exit;

        GameObject cam = Obj("Main Camera", null, new Vector3(-10f, 12f, -20f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameObject player = Player(new Vector3(0f, 0f, -15f));
        PauseMenu();

        GameObject exitTrigger = Obj("ArenaExit", null, new Vector3(0f, 1f, 15f));
        Box(exitTrigger, new Vector3(4f, 2f, 2f), null, true);
        LoadSceneOnTrigger load = exitTrigger.AddComponent<LoadSceneOnTrigger>();
        Set(load, "sceneToLoad", "Tribe");
        Set(load, "exitID", 1);
        Set(load, "exitPointPrefab", Obj("ArenaEntryPoint", null, new Vector3(0f, 0f, -15f)).transform);
        Set(load, "targetPoint", Obj("ArenaExitTarget", null, new Vector3(0f, 0f, 17f)).transform);

        Transform canvas = Ui("BossHealthCanvas", null).AddComponent<Canvas>().transform;
        GameObject healthUi = Ui("BossHealthUI", canvas, new Vector2(0f, 500f));
        healthUi.AddComponent<CanvasGroup>();
        Image fill = Ui("BossHealthFill", healthUi.transform).AddComponent<Image>();
        fill.color = Color.red;

        GameObject bossGo = Obj("Boss", null, new Vector3(0f, 0f, 4f));
        bossGo.tag = "Boss";
        bossGo.layer = LayerMask.NameToLayer("Enemy");
        Box(bossGo, new Vector3(3.4f, 3f, 3.4f), null, true).center = new Vector3(0f, 1.5f, 0f);
        bossGo.AddComponent<NavMeshAgent>();
        ChaosPrinterBoss boss = bossGo.AddComponent<ChaosPrinterBoss>();
        BossHealthManager health = bossGo.AddComponent<BossHealthManager>();
        Set(health, "healthFillImage", fill);
        Set(health, "healthUI", healthUi);
        BossFaceAnimator face = bossGo.AddComponent<BossFaceAnimator>();

        // The solid body is on the visual child, so the player stops at the boss and an attack
        // finds the root's trigger (tagged "Boss") once; the trigger sends the body-dash hits.
        GameObject visual = Obj("BossVisual", bossGo.transform);
        Box(visual, new Vector3(3f, 3f, 3f)).center = new Vector3(0f, 1.5f, 0f);
        GameObject faceGo = Obj("BossFace", visual.transform, new Vector3(0f, 2f, -1.55f));
        Paint(faceGo, Color.cyan);
        face.faceAnimator = faceGo.AddComponent<Animator>();
        foreach (string state in new[] { "Sleep", "Load", "Scare", "Danger", "Angry", "Stun", "TakeDamage", "takeDamage", "Die" })
        {
            face.faceAnimator.AddClip(state, 0.7f);
        }

        GameObject shield = Obj("BossShield", bossGo.transform, new Vector3(0f, 1.5f, 0f));
        SphereCollider sphere = shield.AddComponent<SphereCollider>();
        sphere.radius = 2.5f;
        sphere.isTrigger = true;
        shield.AddComponent<BossBarrierHitbox>();
        ShieldDetailRotator rotator = shield.AddComponent<ShieldDetailRotator>();
        rotator.detail1 = Obj("ShieldDetail1", shield.transform, new Vector3(0f, 0.5f, 0f)).transform;
        rotator.detail2 = Obj("ShieldDetail2", shield.transform, new Vector3(0f, -0.5f, 0f)).transform;
        Renderer shieldRenderer = shield.AddComponent<Renderer>();
        Material shieldMat = new Material("BossShield", "_Color", "_EmissionColor");
        shieldMat.SetColor("_EmissionColor", new Color(0f, 0.6f, 1f));
        shieldRenderer.materials = new[] { shieldMat };
        shield.AddComponent<ShieldEmissionPulse>().targetRenderer = shieldRenderer;

        // Wired to this scene's player, as the editor does (coming from "Tribe" that copy destroys
        // itself, and the boss's Start takes the kept player).
        boss.player = player.transform;
        boss.shield = shield;
        boss.renderers = new[] { Paint(visual, Color.gray) };
        boss.faceAnimator = face;
        boss.bossVisualTransform = visual.transform;
        boss.frontTransform = Obj("BossFront", bossGo.transform, new Vector3(0f, 1.5f, -1.5f)).transform;
        boss.overheatSmokeOrigin = Obj("OverheatSmokeOrigin", bossGo.transform, new Vector3(0f, 3f, 0f)).transform;
        boss.smokePoint = Obj("DeathSmokePoint", bossGo.transform, new Vector3(0f, 3f, 0f)).transform;
        boss.barreiraDeEntrada = entry;
        boss.barreiraDeSaida = exit;
        boss.wallLayer = Mask("Wall");
        boss.centerOfMap = Obj("ArenaCenter").transform;
        // Enemies stand just above the floor, as the Tribe's do. No dash ends in front of the
        // north gate, where the fallen boss would block the way out.
        boss.spawnPoints = Points("SpawnPoint", 0.1f, -9f, -6f, 9f, -6f, -9f, 8f, 9f, 8f);
        boss.runPoints = Points("RunPoint", 0f, -8f, 0f, 8f, 0f, 0f, 8f, 0f, -6f);
        boss.phase3DashWaypoints = Points("Phase3Point", 0f, -8f, -8f, 8f, -8f, 8f, 8f, -8f, 8f);
        boss.phase4DashWaypoints = Points("Phase4Point", 0f, -9f, 0f, 9f, 0f, -7f, 7f, 7f, 7f, -6f, -6f, 6f, -6f);
        boss.enemyPrefabs = new[] { ArenaEnemy<Enemy_Spider>(Color.red), ArenaEnemy<Enemy_MoscaBarata>(Color.black) };

        GameObject trail = Engine.Prefab("DashTrail", typeof(ParticleSystem), typeof(DashDamageTrail));
        ParticleSystem.MainModule main = trail.GetComponent<ParticleSystem>().main;
        main.startLifetime = 0.5f;
        Box(trail, new Vector3(1.5f, 1f, 1.5f), null, true).center = new Vector3(0f, 0.5f, 0f);
        boss.dashDamageTrailPrefab = trail;
        boss.overheatSmokeEffectPrefab = Engine.Prefab("OverheatSmoke", typeof(ParticleSystem));
        boss.overheatExplosionPrefab = Engine.Prefab("OverheatExplosion", typeof(ParticleSystem));
        boss.deathSmokeEffect = Engine.Prefab("DeathSmoke", typeof(ParticleSystem));
    }

    /// <summary>A solid wall box from below the floor to 4 above it, centred at (x, z).</summary>
    static GameObject ArenaWall(string name, float x, float z, float width, float depth)
    {
        GameObject wall = Obj(name, null, new Vector3(x, 1.5f, z));
        Box(wall, new Vector3(width, 5f, depth), "Wall");
        Paint(wall, Color.gray);
        return wall;
    }

    /// <summary>Empty marks at height y, named NAME1, NAME2… at the (x, z) pairs.</summary>
    static Transform[] Points(string name, float y, params float[] xz)
    {
        Transform[] points = new Transform[xz.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Obj(name + (i + 1), null, new Vector3(xz[2 * i], y, xz[2 * i + 1])).transform;
        }
        return points;
    }

    /// <summary>An enemy prefab built like the Tribe's enemies, with their XP and no drops.</summary>
    static GameObject ArenaEnemy<T>(Color color) where T : Enemy_Manager
    {
        T enemy = EnemyBody<T>(Engine.Prefab(typeof(T).Name), color);
        enemy.xpDrop = 10;
        Set(enemy, "materialDrops", new GameObject[0]);
        Set(enemy, "dropQuantities", new int[0]);
        return enemy.gameObject;
    }
}
