using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The tribe: the player starts at the origin; the NPC, the upgrade zone, the animal items and
/// the exit to the Arena are near, each enemy kind stands away beyond its sight range.
/// </summary>
public static partial class Scenes
{
    static void TribeScene()
    {
        Box(Obj("Ground", null, new Vector3(0f, -0.5f, 0f)), new Vector3(200f, 1f, 200f), "Ground");
        Obj("Spawn1", null, new Vector3(0f, 0f, 11f)).AddComponent<SpawPoint>().ID = 1;
        Obj("Spawn0").AddComponent<SpawPoint>().ID = 0;
        GameObject player = Player(Vector3.zero);
        PauseMenu();

        // The camera looks at the start over a pillar, which PlayerOcclusion makes see-through.
        GameObject cam = Obj("Main Camera", null, new Vector3(-10f, 12f, -10f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        PlayerOcclusion occlusion = cam.AddComponent<PlayerOcclusion>();
        occlusion.player = player.transform;
        occlusion.obstacleMask = Mask("Obstacle");
        occlusion.transparentMaterial = Mat("Transparent", new Color(1f, 1f, 1f, 0.3f));
        GameObject pillar = Obj("Pillar", null, new Vector3(-4f, 3f, -4f));
        Box(pillar, new Vector3(1.5f, 6f, 1.5f), "Obstacle");
        Paint(pillar, Color.gray);

        // The NPC and its dialogue.
        GameObject npc = Obj("NPC", null, new Vector3(4f, 0f, 4f));
        Paint(npc, Color.yellow);
        Box(npc, new Vector3(4f, 2f, 4f), null, true).center = Vector3.up;
        Box(Obj("NPCBody", npc.transform, Vector3.up), new Vector3(0.8f, 2f, 0.8f));
        NPCTrigger talk = npc.AddComponent<NPCTrigger>();
        talk.npcAnimator = npc.AddComponent<Animator>();
        talk.dialogueData = ScriptableObject.CreateInstance<DialogueData>();
        talk.dialogueData.sentences = new[]
        {
            "Pajé: Kanani, a floresta está cheia de lixo.",
            "Kanani: Eu vou limpar tudo!",
            "Pajé: Recicle os materiais e fale comigo.",
        };

        Quests(player.GetComponent<Player_Manager>());

        // The upgrade zone, the animal unlock and equip items.
        Box(Obj("UpgradeZone", null, new Vector3(-4f, 1f, 4f)), new Vector3(3f, 2f, 3f), null, true).gameObject.AddComponent<UpgradeZoneTrigger>();
        GameObject unlock = Obj("UnlockItem", null, new Vector3(4f, 0.5f, -4f));
        Box(unlock, Vector3.one, null, true);
        unlock.AddComponent<AnimalUnlockItem>().animalToUnlock = "Onça-pintada";
        GameObject equip = Obj("EquipItem", null, new Vector3(7f, 0.5f, -7f));
        Box(equip, Vector3.one, null, true);
        AnimalEquipItem equipItem = equip.AddComponent<AnimalEquipItem>();
        equipItem.attackType = Player_Inventory.AttackStyleType.Light;
        equipItem.animalToEquip = "Onça-pintada";

        // The exit to the Arena: the player walks to the gate, and comes back at the arrival point.
        GameObject exit = Obj("ArenaExit", null, new Vector3(0f, 1f, 16f));
        Box(exit, new Vector3(4f, 2f, 1f), null, true);
        LoadSceneOnTrigger load = exit.AddComponent<LoadSceneOnTrigger>();
        Set(load, "sceneToLoad", "Arena");
        Set(load, "exitID", 1);
        Set(load, "targetPoint", Obj("ArenaGate", null, new Vector3(0f, 0f, 19f)).transform);
        Set(load, "exitPointPrefab", Obj("ArenaArrival", null, new Vector3(0f, 0f, 11f)).transform);

        // A fire and the lake.
        GameObject fire = Obj("Campfire", null, new Vector3(0f, 1f, -3f));
        fire.AddComponent<FireFlicker>().fireLight = fire.AddComponent<Light>();
        GameObject water = Obj("Water", null, new Vector3(-20f, 0f, 20f));
        Paint(water, Color.blue);
        List<Vector3> grid = new List<Vector3>();
        for (int x = 0; x < 6; x++)
        {
            for (int z = 0; z < 6; z++) grid.Add(new Vector3(x, 0f, z));
        }
        water.AddComponent<MeshFilter>().mesh = new Mesh { vertices = grid.ToArray() };
        water.AddComponent<FloatingWater>();

        Enemies();
    }

    /// <summary>The quest board: a button that opens the panel, two recycling quests.</summary>
    static void Quests(Player_Manager playerManager)
    {
        GameObject element = Engine.Prefab("QuestElement", typeof(RectTransform));
        Text("QuestName", element.transform);
        Text("QuestDescription", element.transform);
        Text("QuestRequirements", element.transform);
        Button("CompleteButton", element.transform, null);

        GameObject board = Ui("QuestBoard", null);
        board.AddComponent<Canvas>();
        QuestManager quests = board.AddComponent<QuestManager>();
        quests.playerManager = playerManager;
        GameObject panel = Ui("QuestPanel", board.transform);
        quests.questPanel = panel;
        quests.questElementPrefab = element;
        quests.questListContainer = Ui("QuestList", panel.transform).transform;
        Button("CloseQuests", panel.transform, () => panel.SetActive(false));
        Button button = Button("QuestButton", board.transform, () => panel.SetActive(true));
        button.onClick.AddListener(quests.RefreshQuestUI);
        quests.activeQuests.Add(Quest("Papel da aldeia", "Traga papel para reciclar.", RecyclingQuest.RewardType.XP, 10, null, "paper", 3));
        quests.activeQuests.Add(Quest("Sucata", "Metal e plástico para ferramentas.", RecyclingQuest.RewardType.AttributeUpgrade, 1, "damage", "metal", 2, "plastic", 2));
    }

    static RecyclingQuest Quest(string name, string description, RecyclingQuest.RewardType reward, int amount, string attribute, params object[] needs)
    {
        RecyclingQuest quest = ScriptableObject.CreateInstance<RecyclingQuest>();
        quest.questName = name;
        quest.description = description;
        quest.rewardType = reward;
        quest.rewardAmount = amount;
        quest.attributeToUpgrade = attribute;
        quest.requiredMaterials = new RecyclingQuest.MaterialRequirement[needs.Length / 2];
        for (int i = 0; i < needs.Length; i += 2)
        {
            quest.requiredMaterials[i / 2] = new RecyclingQuest.MaterialRequirement { materialName = (string)needs[i], requiredAmount = (int)needs[i + 1] };
        }
        return quest;
    }

    static void Enemies()
    {
        Dictionary<Player_Manager.MaterialType, GameObject> drops = new Dictionary<Player_Manager.MaterialType, GameObject>();
        foreach (Player_Manager.MaterialType type in System.Enum.GetValues(typeof(Player_Manager.MaterialType)))
        {
            GameObject drop = Engine.Prefab(type + "Drop");
            drop.AddComponent<SphereCollider>().isTrigger = true;
            Paint(drop, Color.cyan);
            drop.AddComponent<MaterialDrop>().materialType = type;
            drops[type] = drop;
        }
        GameObject hit = Engine.Prefab("HitSpark");
        GameObject death = Engine.Prefab("Explosion");

        // Spider: sight 15, 25 units east.
        Enemy<Enemy_Spider>("Spider", new Vector3(25f, 0.1f, 0f), Color.red, hit, death, drops[Player_Manager.MaterialType.Paper], 3);

        // Crang: always walks to the player until 20 away, then throws two saws; slow, far south-east.
        GameObject crang = Enemy<Enemy_Crang>("Crang", new Vector3(45f, 0.1f, -45f), new Color(1f, 0.5f, 0f), hit, death, drops[Player_Manager.MaterialType.Metal], 2);
        crang.GetComponent<NavMeshAgent>().speed = 2.5f;
        Enemy_Crang thrower = crang.GetComponent<Enemy_Crang>();
        thrower.launchPoint1 = Obj("LaunchPoint1", crang.transform, new Vector3(-0.6f, 1.5f, 0.6f)).transform;
        thrower.launchPoint2 = Obj("LaunchPoint2", crang.transform, new Vector3(0.6f, 1.5f, 0.6f)).transform;
        GameObject saw = Engine.Prefab("Saw");
        saw.AddComponent<SphereCollider>().isTrigger = true;
        Paint(saw, Color.gray);
        saw.AddComponent<SerraBumerangue>().obstacleLayers = Mask("Obstacle", "Wall");
        thrower.serraPrefab = saw;
        CrangLegController legController = crang.AddComponent<CrangLegController>();
        legController.groundLayer = Mask("Ground");
        legController.agent = crang.GetComponent<NavMeshAgent>();
        for (int i = 0; i < 4; i++)
        {
            Vector3 corner = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 1f, i < 2 ? -0.8f : 0.8f);
            legController.legs.Add(new Leg
            {
                name = "Leg" + i,
                ikTarget = Obj("LegTarget" + i, crang.transform, corner - Vector3.up).transform,
                raycastOrigin = Obj("LegRay" + i, crang.transform, corner).transform,
                hint = Obj("LegHint" + i, crang.transform, corner * 1.5f).transform,
            });
        }

        // Dronex: sight 25, shoots lasers; far west.
        GameObject dronex = Enemy<Enemy_Dronex>("Dronex", new Vector3(-45f, 0.1f, 0f), Color.magenta, hit, death, drops[Player_Manager.MaterialType.Circuits], 2);
        GameObject laser = Engine.Prefab("Laser");
        laser.AddComponent<SphereCollider>().radius = 0.2f;
        laser.GetComponent<SphereCollider>().isTrigger = true;
        Paint(laser, Color.red);
        laser.AddComponent<LaserProjectile>();
        Set(dronex.GetComponent<Enemy_Dronex>(), "laserPrefab", laser);
        Set(dronex.GetComponent<Enemy_Dronex>(), "shootPoint", Obj("ShootPoint", dronex.transform, new Vector3(0f, 1.3f, 0.6f)).transform);

        // Mosca-barata: always flies at the player; far north-west.
        Enemy<Enemy_MoscaBarata>("Mosca", new Vector3(-50f, 2f, 50f), Color.black, hit, death, drops[Player_Manager.MaterialType.Plastic], 2);

        // The patrolling Enemy_Controller: sight 10, 20 units south.
        GameObject patroller = Enemy<Enemy_Controller>("Patroller", new Vector3(0f, 0.1f, -20f), Color.white, null, null, null, 0);
        Enemy_Controller guard = patroller.GetComponent<Enemy_Controller>();
        guard.whatIsGround = Mask("Ground");
        guard.whatIsPlayer = Mask("Player");
        guard.walkPointRange = 5f;
        guard.timeBetweenAttacks = 1.5f;
        guard.sightRange = 10f;
        guard.attackRange = 3f;
    }

    /// <summary>An enemy of the scene with its XP, hit and death prefabs and drops.</summary>
    static GameObject Enemy<T>(string name, Vector3 position, Color color, GameObject hit, GameObject death, GameObject drop, int count) where T : MonoBehaviour
    {
        GameObject go = Obj(name, null, position);
        if (EnemyBody<T>(go, color) is Enemy_Manager enemy)
        {
            enemy.xpDrop = 10;
            enemy.hitParticlePrefab = hit;
            enemy.deathExplosionPrefab = death;
            Set(enemy, "materialDrops", new[] { drop });
            Set(enemy, "dropQuantities", new[] { count });
        }
        return go;
    }

    /// <summary>
    /// An enemy body on go (a scene object or a prefab): agent, kinematic body, trigger box, the
    /// script with its masks and health bar, and what each kind reads of its own parts.
    /// </summary>
    static T EnemyBody<T>(GameObject go, Color color) where T : MonoBehaviour
    {
        go.tag = "Enemy";
        Paint(go, color);
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        // One trigger box (hits and touches need a trigger; a second collider would take every hit twice).
        // The pivot is at the feet (a flyer's at its middle), just above the ground.
        Vector3 center = typeof(T) == typeof(Enemy_MoscaBarata) ? Vector3.zero : Vector3.up;
        Box(go, new Vector3(1f, 2f, 1f), "Enemy", true).center = center;
        T script = go.AddComponent<T>();
        if (script is Enemy_Manager enemy)
        {
            enemy.whatIsGround = Mask("Ground");
            enemy.whatIsPlayer = Mask("Player");
            Set(enemy, "health_Bar", Ui(go.name + "Health", go.transform, center + Vector3.up * 1.5f).AddComponent<Image>());
        }
        if (script is Enemy_Spider spider)
        {
            Set(spider, "headTransform", Obj("SpiderHead", go.transform, new Vector3(0f, 1.5f, 0.4f)).transform);
        }
        if (script is Enemy_MoscaBarata fly)
        {
            fly.isFlying = true;
            Set(fly, "customRenderer", go.GetComponent<Renderer>());
        }
        return script;
    }
}
