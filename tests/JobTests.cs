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
        System.Console.SetOut(log);
        game = new Commands();
    }

    static GameManager Manager { get { return GameManager.Instance; } }

    [Fact]
    public void ShopRefusesWhatCannotBePaidOrDoesNotExistAndGoesOn()
    {
        game.Run("shop", "menu LargeHut", "buy", "menu Castle");
        Assert.Contains("Not Enough Resources!", log.ToString());
        Assert.Contains("Castle does not exist in buyInfo.", log.ToString());
        Assert.Equal(new[] { 50, 50, 50 }, new[] { Manager.resources.food, Manager.resources.wood, Manager.resources.stone });
        Assert.Null(Manager.selector.boughtBuilding);
        game.Run("menu Hut", "buy");
        Assert.Equal("Hut(Clone)", Manager.selector.boughtBuilding.name);
    }
}
