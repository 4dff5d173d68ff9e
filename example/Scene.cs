/*
 * Builds the whole scene in code after clearing the engine. It makes a camera, ground, two lights
 * and one Game object that carries every manager, then wires the managers to each other and to the
 * interface objects. Next come the buy entries, three villagers, four starting buildings and a
 * spawner. Building prefabs and the villager and enemy prefabs are created through Engine.Prefab,
 * placed at y = -50 and kept out of the world until copied. A small planet with two bodies sits
 * far from the village. Textures, clips and materials are empty objects named after the field they
 * fill.
 */
using System.Collections.Generic;
using System.Reflection;
using Enums;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the village scene in code, as the engine would load it: the classes of src/ with their
/// serialized fields set. Art and songs are blank placeholders named after their fields.
/// </summary>
public static class Scene
{
    public static void Load()
    {
        // Reset marks everything from an earlier load destroyed and clears the engine's statics,
        // so Load can be called again for a fresh scene.
        Engine.Reset();

        // The camera sits 70 up and 40 back and is tilted 60° down, looking at the village around
        // the origin; the MainCamera tag is what Camera.main finds.
        var camera = Make("Main Camera", null, new Vector3(0, 70, -40));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>().panLimit = new Vector2(50, 60);

        var ground = Make("Ground", null, Vector3.zero);
        ground.tag = "Ground";
        // The ground box is 1 thick with its centre at y = -0.5, so its top face lies at y = 0,
        // where the villagers stand; it is solid, not a trigger.
        Box(ground, new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400), false);
        var sun1 = Make("Sun1", null, new Vector3(0, 50, 0)).AddComponent<Light>();
        var sun2 = Make("Sun2", null, new Vector3(0, 50, 0)).AddComponent<Light>();
        // Sun2 starts at half intensity; Sun1 keeps the Light's default.
        sun2.intensity = 0.5f;

        var game = Make("Game", null, Vector3.zero);
        // All managers share the Game object, so each can reach the others through it;
        // GameManager's fields are set just below.
        var gameManager = game.AddComponent<GameManager>();
        var buildingManager = game.AddComponent<BuildingManager>();
        var buyManager = game.AddComponent<BuyManager>();
        var guiManager = game.AddComponent<GuiManager>();
        var dayManager = game.AddComponent<DayManager>();
        game.AddComponent<AudioSource>();
        var selector = game.AddComponent<Selector>();

        gameManager.BuildingManager = buildingManager;
        gameManager.BuyManager = buyManager;
        gameManager.GuiManager = guiManager;
        gameManager.DayManager = dayManager;
        gameManager.selector = selector;
        gameManager.cursorDefault = Art("cursorDefault");
        gameManager.cursorBonus = Art("cursorBonus");
        gameManager.cursorInvalid = Art("cursorInvalid");
        gameManager.AttackAction = Art("AttackAction");
        gameManager.RockAction = Art("RockAction");
        gameManager.TreeAction = Art("TreeAction");
        gameManager.RebuildAction = Art("RebuildAction");
        gameManager.MoveAction = Art("MoveAction");
        gameManager.FieldAction = Art("FieldAction");
        // The day and night songs are empty clips; State prints the current clip by name.
        dayManager.daySong = new AudioClip { name = "daySong" };
        dayManager.nightSong = new AudioClip { name = "nightSong" };
        dayManager.sun1 = sun1;
        dayManager.sun2 = sun2;
        selector.greenPlacement = new Material { name = "greenPlacement" };
        selector.redPlacement = new Material { name = "redPlacement" };

        // The interface: bottom bar with the resource texts and the Shop button, black screen, buy
        // menu and lose screen.
        guiManager.bottomBar = Make("BottomBar", null, Vector3.zero);
        // The resource texts are children of the bottom bar, so hiding the bar hides them too.
        gameManager.food = Make("Food", guiManager.bottomBar.transform, Vector3.zero).AddComponent<Text>();
        gameManager.wood = Make("Wood", guiManager.bottomBar.transform, Vector3.zero).AddComponent<Text>();
        gameManager.stone = Make("Stone", guiManager.bottomBar.transform, Vector3.zero).AddComponent<Text>();
        // Both toggle events call ToggleBuyMode, so each toggle flips buy mode. Program's "shop"
        // command finds this object by the name Shop.
        var shop = Make("Shop", guiManager.bottomBar.transform, Vector3.zero).AddComponent<ToggleButton>();
        // The events are created here, since AddComponent leaves them unset.
        shop.OnToggleOn = new UnityEvent();
        shop.OnToggleOn.AddListener(guiManager.ToggleBuyMode);
        shop.OnToggleOff = new UnityEvent();
        shop.OnToggleOff.AddListener(guiManager.ToggleBuyMode);
        // The black screen, buy menu and lose screen start hidden.
        guiManager.blackScreen = Make("BlackScreen", null, Vector3.zero, false);
        buyManager.buyMenu = Make("BuyMenu", null, Vector3.zero, false);
        // The item texts and image sit under the buy menu, so they show and hide with it.
        buyManager.nameItem = Make("Name", buyManager.buyMenu.transform, Vector3.zero).AddComponent<Text>();
        buyManager.discription = Make("Description", buyManager.buyMenu.transform, Vector3.zero).AddComponent<Text>();
        buyManager.food = Make("Food", buyManager.buyMenu.transform, Vector3.zero).AddComponent<Text>();
        buyManager.wood = Make("Wood", buyManager.buyMenu.transform, Vector3.zero).AddComponent<Text>();
        buyManager.stone = Make("Stone", buyManager.buyMenu.transform, Vector3.zero).AddComponent<Text>();
        buyManager.image = Make("Image", buyManager.buyMenu.transform, Vector3.zero).AddComponent<RawImage>();
        gameManager.loseScreen = Make("LoseScreen", null, Vector3.zero, false);
        Make("EventSystem", null, Vector3.zero).AddComponent<EventSystem>();

        // Each entry gives a display name, a lower-case key, a description and costs in food, wood
        // and stone: a Hut costs 0 food, 30 wood and 10 stone. Its image is named name + "Image",
        // as in "HutImage".
        var buyInfos = new List<BuyInfo>
        {
            Entry("Hut", "hut", "A home for one villager.", 0, 30, 10),
            Entry("LargeHut", "largehut", "A home for two villagers.", 0, 60, 30),
            Entry("Farm", "farm", "Villagers grow food here.", 10, 20, 0),
            Entry("Sapling", "sapling", "A young tree to chop for wood.", 5, 0, 0),
            Entry("Barracks", "barracks", "Houses two villagers.", 30, 60, 60),
            Entry("Storage", "storage", "Villagers bring their loads here.", 0, 30, 20),
            Entry("Walls", "walls", "Keeps the monsters out.", 0, 10, 30),
            Entry("Mine", "mine", "Villagers dig stone here.", 0, 40, 20),
        };
        // buyInfos is a private instance field, so it is set through reflection. The name must
        // match the field exactly, or GetField gives null and Load throws.
        typeof(BuyManager).GetField("buyInfos", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(buyManager, buyInfos);

        // The village.
        MakeVillager("Villager1", null, new Vector3(-4, 0, -6));
        // The three villagers stand in a row 4 apart, at x = -4, 0 and 4 along z = -6.
        MakeVillager("Villager2", null, new Vector3(0, 0, -6));
        MakeVillager("Villager3", null, new Vector3(4, 0, -6));
        // The starting Storage cannot be interacted with; the Tree and the Rocks are marked as
        // nature. The width and height set each box: the Storage is 3 × 3 × 3 with a stopping
        // distance of 1.5.
        MakeBuilding<Storage>(Make("Storage", null, new Vector3(-10, 0, 4)), BuildingType.Storage, 3, 3).interactable = false;
        MakeBuilding<Farm>(Make("Farm", null, new Vector3(0, 0, 8)), BuildingType.Farm, 4, 2);
        MakeBuilding<Tree>(Make("Tree", null, new Vector3(10, 0, 4)), BuildingType.Tree, 1, 4).isNature = true;
        MakeBuilding<Rocks>(Make("Rocks", null, new Vector3(14, 0, -4)), BuildingType.Mining, 2, 2).isNature = true;
        var spawner = Make("Spawner", null, new Vector3(30, 0, 30));
        // The spawner gets a MeshRenderer alongside its MonsterSpawner.
        spawner.AddComponent<MeshRenderer>();
        spawner.AddComponent<MonsterSpawner>();

        // Prefabs, outside the world until bought or spawned.
        var hut = Prefab<Hut>("Hut", BuildingType.Farm, false);
        // Each hut prefab holds hidden villagers as children, 3 to either side of its centre at
        // the prefab's depth of y = -50. A Hut holds one villager; a LargeHut and Barracks hold
        // two each.
        hut.villagers.Add(MakeVillager("Villager", hut.transform, new Vector3(3, -50, 0), false));
        var largeHut = Prefab<Hut>("LargeHut", BuildingType.Farm, false);
        largeHut.villagers.Add(MakeVillager("Villager", largeHut.transform, new Vector3(3, -50, 0), false));
        largeHut.villagers.Add(MakeVillager("Villager", largeHut.transform, new Vector3(-3, -50, 0), false));
        var barracks = Prefab<Barracks>("Barracks", BuildingType.Farm, false);
        barracks.villagers.Add(MakeVillager("Villager", barracks.transform, new Vector3(3, -50, 0), false));
        barracks.villagers.Add(MakeVillager("Villager", barracks.transform, new Vector3(-3, -50, 0), false));
        buildingManager.hut = hut.gameObject;
        buildingManager.largeHut = largeHut.gameObject;
        buildingManager.barracks = barracks.gameObject;
        // The Farm, Sapling and Mine prefabs are interactable; the Hut, LargeHut, Barracks,
        // Storage and Walls prefabs are not.
        buildingManager.farm = Prefab<Farm>("Farm", BuildingType.Farm, true).gameObject;
        var sapling = Prefab<Tree>("Sapling", BuildingType.Tree, true);
        sapling.isNature = true;
        buildingManager.sapling = sapling.gameObject;
        buildingManager.storage = Prefab<Storage>("Storage", BuildingType.Storage, false).gameObject;
        buildingManager.walls = Prefab<Walls>("Walls", BuildingType.Farm, false).gameObject;
        buildingManager.mine = Prefab<Mine>("Mine", BuildingType.Mining, true).gameObject;
        // The villager prefab is a shown villager under a root kept out of the world;
        // gameManager.villager holds its Villager component.
        gameManager.villager = MakeVillager("Villager", Engine.Prefab("VillagerPrefab").transform, new Vector3(0, -50, 0), true);

        var enemy = Engine.Prefab("Enemy");
        // The enemy prefab waits at y = -50 like the others.
        enemy.transform.position = new Vector3(0, -50, 0);
        enemy.tag = "Enemy";
        // A box of 1 × 2 × 1 centred at y = 1 spans the body from its feet up to 2, the same as
        // each villager's.
        Box(enemy, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
        enemy.AddComponent<NavMeshAgent>();
        gameManager.enemy = enemy.AddComponent<Enemy>();
        gameManager.enemy.stoppingDistance = 0.5f;
        var bars = Bars(enemy);
        // The enemy's progress and health bars start shown and its icon hidden; a villager's bars
        // and icon all start hidden.
        gameManager.enemy.progressBar = Make("Progress", bars, bars.position).AddComponent<Slider>();
        gameManager.enemy.healthBar = Make("Health", bars, bars.position).AddComponent<Slider>();
        gameManager.enemy.actionIcon = Make("Icon", bars, bars.position, false).AddComponent<RawImage>();

        // A small planet away from the village.
        var planet = Make("Planet", null, new Vector3(300, 0, 300)).AddComponent<FauxGravityAttractor>();
        // The Wanderer starts 20 above the planet at (300, 0, 300) and the Player 20 to its side.
        // Each has a Rigidbody and a FauxGravityBody whose attractor is the planet.
        var wanderer = Make("Wanderer", null, planet.transform.position + new Vector3(0, 20, 0));
        wanderer.AddComponent<Rigidbody>();
        wanderer.AddComponent<FauxGravityBody>().attractor = planet;
        wanderer.AddComponent<Test_NPC>();
        var player = Make("Player", null, planet.transform.position + new Vector3(20, 0, 0));
        player.AddComponent<Rigidbody>();
        player.AddComponent<FauxGravityBody>().attractor = planet;
        player.AddComponent<PlayerController>();
    }

    /// <summary>
    /// A new object at a world position under parent, hidden unless shown.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 at, bool shown = true)
    {
        // Make sets the position before the parent, so at is taken as a world position; with shown
        // false the object starts inactive.
        var made = new GameObject(name);
        made.transform.position = at;
        made.transform.parent = parent;
        made.SetActive(shown);
        return made;
    }

    static Texture2D Art(string name)
    {
        // A blank texture that carries only its name, which State prints.
        return new Texture2D { name = name };
    }

    static void Box(GameObject owner, Vector3 center, Vector3 size, bool isTrigger)
    {
        var box = owner.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
    }

    static BuyInfo Entry(string name, string key, string description, int food, int wood, int stone)
    {
        // The cost goes into a Resources value in the order food, wood, stone.
        return new BuyInfo { name = name, buyObject = key, discription = description, requiredResources = new Resources(food, wood, stone), image = Art(name + "Image") };
    }

    /// <summary>
    /// The holder of the bars and icon above a body, turned away from the camera.
    /// </summary>
    static Transform Bars(GameObject body)
    {
        // The bars hang 2.5 above the body: a body at (0, 0, -6) gets them at (0, 2.5, -6).
        var bars = Make("Bars", body.transform, body.transform.position + new Vector3(0, 2.5f, 0));
        bars.AddComponent<LookAtCamera>();
        return bars.transform;
    }

    static Villager MakeVillager(string name, Transform parent, Vector3 at, bool shown = true)
    {
        var body = Make(name, parent, at, shown);
        body.tag = "Unit";
        Box(body, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
        body.AddComponent<NavMeshAgent>();
        var villager = body.AddComponent<Villager>();
        villager.stoppingDistance = 0.5f;
        // The selection circle starts hidden at the villager's feet.
        villager.selectionCircle = Make("SelectionCircle", body.transform, at, false);
        var bars = Bars(body);
        villager.progressBar = Make("Progress", bars, bars.position, false).AddComponent<Slider>();
        villager.healthBar = Make("Health", bars, bars.position, false).AddComponent<Slider>();
        villager.actionIcon = Make("Icon", bars, bars.position, false).AddComponent<RawImage>();
        return villager;
    }

    /// <summary>
    /// A building of the given width and height, centred on its position, that a villager reaches at
    /// its edge.
    /// </summary>
    static T MakeBuilding<T>(GameObject made, BuildingType type, float width, float height) where T : Building
    {
        made.tag = "Building";
        made.AddComponent<MeshRenderer>().material = new Material { name = made.name + "Material" };
        made.AddComponent<NavMeshObstacle>();
        // The trigger box is width × height × width, centred on the object: a Farm of 4 by 2 is 4
        // × 2 × 4.
        Box(made, Vector3.zero, new Vector3(width, height, width), true);
        var building = made.AddComponent<T>();
        building.buildingType = type;
        // Half the width is the distance from the centre to a side. An agent stopping that far
        // away therefore stops at the building's edge: 2 for a Farm of width 4.
        building.stoppingDistance = width / 2;
        return building;
    }

    static T Prefab<T>(string name, BuildingType type, bool interactable) where T : Building
    {
        var made = Engine.Prefab(name);
        // Like the enemy and villager prefabs, each building prefab waits at y = -50, below the
        // ground.
        made.transform.position = new Vector3(0, -50, 0);
        made.AddComponent<BuildingPlacement>();
        // Every building prefab gets a 4 × 2 × 4 box and a stopping distance of 2, whatever size
        // the starting buildings have.
        var building = MakeBuilding<T>(made, type, 4, 2);
        building.interactable = interactable;
        // The prefab's NavMeshObstacle starts disabled, unlike those of the starting buildings.
        made.GetComponent<NavMeshObstacle>().enabled = false;
        return building;
    }
}
