/*
 * Drives the game's jobs end to end. xUnit builds a new JobTests for every test, so each one gets
 * its own Commands and feeds it player input as script lines such as "point Villager1", "click",
 * "frames 60" or "seconds 5". It then checks GameManager.Instance, the cursor texture and what was
 * written to the console. Parallel runs are switched off for the assembly because the console
 * writer, GameManager.Instance and the stubs' world are static and shared by every test. Some
 * tests set fields such as tree health or day timers directly, to reach a case quickly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game, played from the start in example/'s village scene with the player's
/// commands, then the rules and branches those jobs rest on.
/// </summary>
public class JobTests
{
    readonly StringWriter log = new StringWriter();
    readonly Commands game;

    public JobTests()
    {
        // Console output lands in log so the Contains checks can find printed messages. It is
        // redirected before Commands is built, so output from startup is caught too.
        System.Console.SetOut(log);
        game = new Commands();
    }

    static GameManager Manager { get { return GameManager.Instance; } }

    /// <summary>
    /// Find sees only active objects in the world, so a hidden or destroyed name gives null and the
    /// GetComponent call then throws.
    /// </summary>
    static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static Enemy SpawnEnemy(Vector3 at)
    {
        // The copy enters the world at the prefab's position and is moved only after that.
        var enemy = Object.Instantiate(Manager.enemy);
        enemy.transform.position = at;
        return enemy;
    }

    [Fact]
    public void StartOfPlayShowsTheResourcesDayOneAndTheBottomBar()
    {
        // Each resource starts at 50; the shop tests below measure costs against these values.
        Assert.Equal(new[] { "Food: 50", "Wood: 50", "Stone: 50" }, new[] { Manager.food.text, Manager.wood.text, Manager.stone.text });
        Assert.Equal(1, Manager.DayManager.dayNumber);
        Assert.Same(Manager.cursorDefault, Cursor.texture);
        Assert.True(Manager.GuiManager.bottomBar.activeSelf);
        Assert.False(Manager.GuiManager.blackScreen.activeSelf || Manager.BuyManager.buyMenu.activeSelf || Manager.loseScreen.activeSelf);
    }

    [Fact]
    public void CameraPansTwiceAsFastWithShiftStaysInItsLimitsAndTurns()
    {
        var camera = Camera.main.transform;
        float start = camera.position.z;
        // Holding W for 60 frames gives the base pan distance, walked, which is the unit for the
        // checks below.
        game.Run("press W", "frames 60", "release W");
        float walked = camera.position.z - start;
        game.Run("press LeftShift", "press W", "frames 60", "release W", "release LeftShift");
        // The second run's share is the total minus walked, and it must equal twice walked to 2
        // decimal places. For example, if walked is 3 the camera ends 9 past start.
        Assert.Equal(2 * walked, camera.position.z - start - walked, 2);
        // The pointer is held near the top edge for 60 frames and then put back at 640 360. The
        // keys alone reach 3 × walked, so going beyond that means edge panning added forward
        // movement.
        game.Run("mouse 640 715", "frames 60", "mouse 640 360");
        Assert.True(camera.position.z > start + 3 * walked);
        // Holding D for 30 s and scrolling out by 1000 overshoot any limit, so x and y must end
        // just under 50 and 80.
        game.Run("press D", "seconds 30", "release D", "scroll -1000", "frames 120");
        Assert.InRange(camera.position.x, 49.9f, 50);
        Assert.InRange(camera.position.y, 79.9f, 80);
        float x = camera.forward.x;
        // A drag with the middle button (Mouse2) turns the camera; forward.x must grow by more
        // than 0.01.
        game.Run("press Mouse2", "move 10 0 10", "release Mouse2");
        Assert.True(camera.forward.x > x + 0.01f);
    }

    [Fact]
    public void ClicksSelectShiftAddsGroundClearsAndQTakesTheIdleOnly()
    {
        game.Run("point Villager1", "click", "press LeftShift", "point Villager2", "click", "release LeftShift");
        Assert.Equal(new[] { "Villager1", "Villager2" }, Manager.selector.units.Select(u => u.name));
        Assert.True(Get<Villager>("Villager1").selectionCircle.activeSelf);
        // A click on bare ground at (0, -15) empties the selection and hides the circles.
        game.Run("point 0 -15", "click");
        Assert.Empty(Manager.selector.units);
        Assert.False(Get<Villager>("Villager1").selectionCircle.activeSelf);
        // Villager3 is put to work on the farm, so Q gathers only Villager1 and Villager2, which
        // are still idle.
        game.Run("point Villager3", "click", "point Farm", "rclick", "press Q", "frames 1", "release Q");
        Assert.Equal(new[] { "Villager1", "Villager2" }, Manager.selector.units.Select(u => u.name));
    }

    [Fact]
    public void CursorShowsWhatTheSelectedVillagerCanDo()
    {
        game.Run("point Villager1", "click", "point Farm", "frames 1");
        Assert.Same(Manager.cursorBonus, Cursor.texture);
        game.Run("point Storage", "frames 1");
        Assert.Same(Manager.cursorInvalid, Cursor.texture);
        game.Run("point 0 -15", "frames 1");
        Assert.Same(Manager.cursorDefault, Cursor.texture);
    }

    [Fact]
    public void VillagersWalkWhereSentAndIdleOnArrival()
    {
        var villager = Get<Villager>("Villager1");
        // The target (6, -12) is bare ground. After 5 s the villager must be within 0.95 of it,
        // Idle, with the move icon hidden.
        game.Run("point Villager1", "click", "point 6 -12", "rclick");
        Assert.Equal(Villager.Behaviors.Move, villager.AI);
        Assert.True(villager.actionIcon.gameObject.activeSelf);
        Assert.Same(Manager.MoveAction, villager.actionIcon.texture);
        game.Run("seconds 5");
        Assert.Equal(Villager.Behaviors.Idle, villager.AI);
        Assert.False(villager.actionIcon.gameObject.activeSelf);
        Assert.InRange(Vector3.Distance(villager.transform.position, new Vector3(6, 0, -12)), 0, 0.95f);
    }

    [Fact]
    public void FarmLoadsBringFoodOneVillagerAtATimeAndSelectingFreesTheFarm()
    {
        var farm = Get<Farm>("Farm");
        // Villager2 takes the farm first, so pointing Villager3 at the same farm shows the invalid
        // cursor.
        game.Run("point Villager2", "click", "point Farm", "rclick", "point Villager3", "click", "point Farm", "frames 1");
        Assert.Same(Manager.cursorInvalid, Cursor.texture);
        // Villager3 is sent anyway but stays Idle. Villager2 works, and one load in 25 s raises
        // food from 50 to 55.
        game.Run("rclick", "seconds 25");
        Assert.Equal(Villager.Behaviors.Idle, Get<Villager>("Villager3").AI);
        Assert.Equal(Villager.Behaviors.Work, Get<Villager>("Villager2").AI);
        Assert.Equal("Food: 55", Manager.food.text);
        Assert.True(farm.isOccupied);
        // Selecting Villager2 is enough to release the farm.
        game.Run("point Villager2", "click");
        Assert.False(farm.isOccupied);
    }

    [Fact]
    public void UsedUpTreeIsHiddenAndItsVillagerWalksBackAndIdles()
    {
        var tree = Get<Tree>("Tree");
        // Health 34 is two cuts of 17. The first load (30 s) raises wood from 50 to 55 and leaves
        // 17, and the second load uses the tree up.
        tree.health = 34;
        var villager = Get<Villager>("Villager3");
        game.Run("point Villager3", "click", "point Tree", "rclick", "seconds 30");
        Assert.Equal("Wood: 55", Manager.wood.text);
        Assert.Equal(17, tree.health);
        game.Run("seconds 40");
        Assert.False(tree.gameObject.activeSelf);
        Assert.Equal(Villager.Behaviors.Idle, villager.AI);
        Assert.False(villager.actionIcon.gameObject.activeSelf || villager.progressBar.gameObject.activeSelf);
        Assert.InRange(Vector3.Distance(villager.transform.position, tree.transform.position), 0, 0.95f);
    }

    [Fact]
    public void LoadsGoToTheClosestStorageAndWithoutOneTheVillagerSaysSo()
    {
        // A second storage is bought and placed at (7, 8). The farm load must head to it, the
        // closer storage, so the agent's destination is its position.
        game.Run("shop", "menu Storage", "buy", "point 7 8", "frames 2", "click", "point Villager2", "click", "point Farm", "rclick", "seconds 20");
        var built = Manager.storages.Last();
        Assert.Equal(2, Manager.storages.Count);
        Assert.Equal(Villager.Behaviors.Storage, Get<Villager>("Villager2").AI);
        Assert.Equal(built.transform.position, Get<NavMeshAgent>("Villager2").destination);

        // Destroy acts at the end of the frame. With both storages gone, the next load has nowhere
        // to go and the warning is printed.
        Object.Destroy(built.gameObject);
        Object.Destroy(GameObject.Find("Storage"));
        game.Run("seconds 20");
        Assert.Empty(Manager.storages);
        Assert.Contains("There are no storages!", log.ToString());
    }

    [Fact]
    public void SentVillagerFightsTheEnemyWhichCountsAsOccupied()
    {
        var enemy = SpawnEnemy(new Vector3(6, 0, -2));
        var villager = Get<Villager>("Villager3");
        // Villager3 is sent to the enemy. Villager1 then points at the same enemy and gets the
        // invalid cursor because the enemy is taken.
        game.Run("seed 3", "frames 1", "point Villager3", "click", "point Enemy(Clone)", "rclick", "point Villager1", "click", "point Enemy(Clone)", "frames 1");
        Assert.DoesNotContain("Error", log.ToString());
        Assert.Same(enemy, villager.enemyTarget);
        Assert.Equal(Villager.Behaviors.Fight, villager.AI);
        Assert.True(enemy.isOccupied);
        Assert.Same(Manager.cursorInvalid, Cursor.texture);
        // Villager1's right-click on the taken enemy leaves it Idle. Clicking the fighting
        // Villager3 does not put it in the selection.
        game.Run("rclick", "point Villager3", "click");
        Assert.Equal(Villager.Behaviors.Idle, Get<Villager>("Villager1").AI);
        Assert.DoesNotContain(villager, Manager.selector.units);
        game.Run("seconds 9");
        // A destroyed enemy compares equal to null. Health between 1 and 99 means the villager was
        // hurt but survived.
        Assert.True(enemy == null);
        Assert.InRange(villager.health, 1, 99);
        Assert.Equal(Villager.Behaviors.Idle, villager.AI);
    }

    [Fact]
    public void ShopMenuBuysAnEntryAndStartsPlacingIt()
    {
        game.Run("shop");
        Assert.False(Manager.GuiManager.bottomBar.activeSelf);
        Assert.True(Manager.GuiManager.blackScreen.activeSelf);
        game.Run("menu Farm");
        var menu = Manager.BuyManager;
        // A farm costs 10 food, 20 wood and no stone, so buying it below takes food from 50 to 40
        // and wood from 50 to 30.
        Assert.Equal(new[] { "Farm", "food: 10", "wood: 20", "stone: 0", "FarmImage" }, new[] { menu.nameItem.text, menu.food.text, menu.wood.text, menu.stone.text, menu.image.texture.name });
        game.Run("buy");
        Assert.Equal(new[] { "Food: 40", "Wood: 30", "Stone: 50" }, new[] { Manager.food.text, Manager.wood.text, Manager.stone.text });
        Assert.False(menu.buyMenu.activeSelf || Manager.GuiManager.blackScreen.activeSelf);
        Assert.True(Manager.GuiManager.bottomBar.activeSelf);
        Assert.Equal("Farm(Clone)", Manager.selector.boughtBuilding.name);
        Assert.Same(Manager.selector.greenPlacement, Manager.selector.boughtBuilding.GetComponent<Renderer>().material);
        game.Run("menu Hut", "cancel");
        Assert.False(menu.buyMenu.activeSelf);
    }

    [Fact]
    public void ShopRefusesWhatCannotBePaidOrDoesNotExistAndGoesOn()
    {
        // At least one LargeHut cost is above 50, so the purchase is refused, and Castle has no
        // entry. Neither spends anything nor starts placement, and a Hut can still be bought
        // afterwards.
        game.Run("shop", "menu LargeHut", "buy", "menu Castle");
        Assert.Contains("Not Enough Resources!", log.ToString());
        Assert.Contains("Castle does not exist in buyInfo.", log.ToString());
        Assert.Equal(new[] { 50, 50, 50 }, new[] { Manager.resources.food, Manager.resources.wood, Manager.resources.stone });
        Assert.Null(Manager.selector.boughtBuilding);
        game.Run("menu Hut", "buy");
        Assert.Equal("Hut(Clone)", Manager.selector.boughtBuilding.name);
    }

    [Fact]
    public void BoughtHutIsRefusedBesideTheTreeThenPlacedAndShowsItsVillager()
    {
        // At (8, 2), beside the tree, the spot is bad. The hut turns red, the cursor shows invalid
        // and the click does not place it.
        game.Run("shop", "menu Hut", "buy", "point 8 2", "frames 2", "click");
        var hut = Manager.selector.boughtBuilding;
        Assert.True(Manager.selector.isPlacementBad);
        Assert.Same(Manager.selector.redPlacement, hut.GetComponent<Renderer>().material);
        Assert.Same(Manager.cursorInvalid, Cursor.texture);
        // At (-2, -14) the hut turns green and sits within 0.01 of the pointed spot, so the click
        // places it.
        game.Run("point -2 -14", "frames 2");
        Assert.Same(Manager.selector.greenPlacement, hut.GetComponent<Renderer>().material);
        Assert.Same(Manager.cursorBonus, Cursor.texture);
        Assert.InRange(Vector3.Distance(new Vector3(-2, 0, -14), hut.transform.position), 0, 0.01f);
        game.Run("click");
        Assert.Null(Manager.selector.boughtBuilding);
        Assert.Equal("HutMaterial", hut.GetComponent<Renderer>().material.name);
        Assert.True(hut.GetComponent<NavMeshObstacle>().enabled);
        Assert.Same(Manager.cursorDefault, Cursor.texture);
        Assert.Equal(Selector.SelectionMode.Unit, Manager.selector.mode);
        // The hut's villager stays parented to the hut until it is clicked; the click detaches it
        // and selects it.
        var villager = hut.GetComponent<Hut>().villagers[0];
        game.Run("point Villager", "click");
        Assert.Null(villager.transform.parent);
        Assert.Contains(villager, Manager.selector.units);
    }

    [Fact]
    public void UnknownBuildingGivesAHutAndAPlacedMineOpens()
    {
        // An unknown name logs a message and falls back to a Hut, which is placed like a bought
        // one.
        Manager.BuildingManager.BuyBuilding("castle");
        Assert.Contains("castle does not exist!", log.ToString());
        Assert.Equal("Hut(Clone)", Manager.selector.boughtBuilding.name);
        game.Run("point -2 -14", "frames 2", "click");
        Manager.BuildingManager.BuyBuilding("mine");
        game.Run("point 6 -14", "frames 2", "click");
        // Unlike the hut, a placed mine leaves its NavMeshObstacle disabled.
        Assert.False(GameObject.Find("Mine(Clone)").GetComponent<NavMeshObstacle>().enabled);
    }

    [Fact]
    public void NightDimsTheLightsSpawnsEnemiesAndDawnRemovesThem()
    {
        var day = Manager.DayManager;
        // Timers are shortened. At 2.5 s it must be night with no enemy yet, by 6.5 s enemies must
        // exist, and by 11.5 s day 2 must have begun with them gone.
        day.timeLeft = 1;
        day.nightLength = 10;
        day.monsterSpawnGracePeriod = 2;
        day.monsterSpawnInterval = day.monsterTimerLeft = 0.1f;
        game.Run("seed 1", "seconds 2.5");
        Assert.Equal(DayManager.DayState.Night, day.dayState);
        Assert.Same(day.nightSong, day.GetComponent<AudioSource>().clip);
        Assert.True(day.sun1.intensity < 0.99f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        game.Run("seconds 4");
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));
        game.Run("seconds 5");
        Assert.Equal(2, day.dayNumber);
        Assert.Same(day.daySong, day.GetComponent<AudioSource>().clip);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        float dawn = day.sun1.intensity;
        game.Run("seconds 1");
        Assert.True(day.sun1.intensity > dawn);
    }

    [Fact]
    public void EnemyGrowsWithTheDaysAndFightsTheClosestVillager()
    {
        // On day 3 a fresh enemy starts with 120 health.
        Manager.DayManager.dayNumber = 3;
        var enemy = SpawnEnemy(new Vector3(6, 0, -2));
        var villager = Get<Villager>("Villager3");
        game.Run("frames 1");
        Assert.Equal(120, enemy.health);
        Assert.Same(villager, enemy.targetVillager);
        // Frames run singly, up to 600, until the villager is first hurt. By then it has turned on
        // the enemy, and health is at 50 or below.
        for (int i = 0; i < 600 && villager.health == 100; i++)
            game.Run("frames 1");
        Assert.Same(enemy, villager.enemyTarget);
        Assert.InRange(villager.health, -100, 50);
    }

    [Fact]
    public void LosingTheLastVillagerShowsTheLoseScreenAndStopsTime()
    {
        // On day 20, within 8 s only 2 Unit-tagged objects remain and the enemy has chosen
        // Villager2. Within 30 s more none remain, the lose screen opens and timeScale is 0.
        Manager.DayManager.dayNumber = 20;
        var enemy = SpawnEnemy(new Vector3(6, 0, -2));
        game.Run("seconds 8");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Unit").Length);
        Assert.Same(Get<Villager>("Villager2"), enemy.targetVillager);
        Assert.False(Manager.loseScreen.activeSelf);
        game.Run("seconds 30");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Unit"));
        Assert.True(Manager.loseScreen.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PlanetPullsBodiesAndTurnsThemUpright()
    {
        var planet = GameObject.Find("Planet").transform.position;
        foreach (var body in new[] { "Wanderer", "Player" }.Select(name => GameObject.Find(name).transform))
        {
            float before = Vector3.Distance(body.position, planet);
            game.Run("frames 29");
            // Bodies are pulled and turned in the physics step, before the step moves them.
            var away = (body.position - planet).normalized;
            game.Run("frames 1");
            Assert.True(Vector3.Distance(body.position, planet) < before);
            // The body's up must match the outward direction from the planet within 0.005.
            Assert.InRange(Vector3.Distance(body.up, away), 0, 0.005f);
        }
    }

    [Fact]
    public void WandererWalksOnItsOwnAndPlayerOnTheKeysAlongTheirFacing()
    {
        var wanderer = GameObject.Find("Wanderer").transform;
        var player = GameObject.Find("Player").transform;
        game.Run("frames 2");
        Vector3 wandererStart = wanderer.position, playerStart = player.position;
        game.Run("frames 10");
        // In 10 frames the wanderer moves more than 2 units along its own diagonal (1, 0, 1). With
        // no key held, the player moves less than 0.01 along its forward.
        Assert.True(Vector3.Dot(wanderer.position - wandererStart, wanderer.TransformDirection(new Vector3(1, 0, 1).normalized)) > 2);
        Assert.InRange(Vector3.Dot(player.position - playerStart, player.forward), -0.01f, 0.01f);
        playerStart = player.position;
        game.Run("press UpArrow", "frames 10", "release UpArrow");
        // Holding UpArrow for 10 frames must carry the player more than 2 units forward.
        Assert.True(Vector3.Dot(player.position - playerStart, player.forward) > 2);
    }

    [Fact]
    public void VillagerBarsFaceAwayFromTheCamera()
    {
        game.Run("press Mouse2", "move 40 0 10", "release Mouse2");
        var bars = GameObject.Find("Bars").transform;
        // After the camera turns, the bars' forward must point along the line from the camera to
        // the bars, within 0.001.
        Assert.InRange(Vector3.Distance(bars.forward, (bars.position - Camera.main.transform.position).normalized), 0, 0.001f);
    }
}
