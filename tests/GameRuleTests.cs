/*
 * Checks the game's limits and refusals through the same text commands: camera bounds and the
 * lowest zoom point, purchases with too little gold, the double-click window, the 18-unit
 * selection cap, one resource at a time, a load with no town hall, resources that run out, and a
 * building ghost on uneven ground. Each test sets a player or resource field right after OpenGame
 * to build its case, then asserts on state and on the log that Run returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameRuleTests : PlayerSceneTest
    {
        [Fact]
        public void CameraStaysWithinItsLimits()
        {
            OpenGame();
            // The bounds are set with the larger value first, and the rig still stops at 3 going
            // right and at -3 going left.
            player.camBoundsX = new Vector2(3f, -3f);
            Transform rig = player.playerCamParentTransform;
            Run("hold D 60", "wait 60");
            Assert.Equal(3f, rig.position.x, 2);
            // 30 frames of A from 3 end near -2 after 90 frames, inside the bound; the pointer at
            // the left screen edge then pans on to -3.
            Run("hold A 30", "wait 90");
            Assert.Equal(-2f, rig.position.x, 1);
            Run("mouse 0 360", "wait 120");
            Assert.Equal(-3f, rig.position.x, 2);
            RtsCam cam = Find<RtsCam>();
            // Two scroll -1 steps, 30 frames apart, end on point 0, at exactly its position.
            Run("mouse 640 360", "wait 30", "scroll -1", "wait 30", "scroll -1");
            Assert.Equal(0, cam.selectedScrollingPoint);
            Assert.Equal(cam.scrollingPoints[0].position, cam.transform.position);
        }

        [Fact]
        public void PurchaseRefusedWhenGoldIsShort()
        {
            OpenGame();
            player.Gold = 120;
            // With 120 gold, the villager leaves 70, so soldier (100), knight (150) and catapult
            // (200) are refused. The next villager leaves 20 and the last is refused: only two
            // villagers join, seven units in all.
            Run("key Alpha1", "key Alpha2", "key Alpha3", "key Alpha4", "key Alpha1", "key Alpha1");
            Assert.Equal(20, player.Gold);
            Assert.Equal(12, player.Population);
            Assert.Equal(7, Object.FindObjectsOfType<BaseUnit>().Length);
            Assert.All(player.units.Skip(5), u => Assert.IsType<Villager>(u));
        }

        [Fact]
        public void DoubleClickCountsOnlyOnTheFirstSelectedWithinHalfASecond()
        {
            OpenGame();
            Villager v1 = Unit<Villager>(0), v2 = Unit<Villager>(1);
            // A quick second click on another villager only switches the selection, and a click on
            // v2 40 frames later, past the half second, does not select every villager as a double
            // click would.
            Run("click " + On(v1), "click " + On(v2));
            Assert.Equal(new Clickable[] { v2 }, player.UnitController.SelectedElements);
            Run("wait 40", "click " + On(v2));
            Assert.Equal(new Clickable[] { v2 }, player.UnitController.SelectedElements);
        }

        [Fact]
        public void SelectionIsLimitedTo18()
        {
            OpenGame();
            // 17 bought villagers make 22 units. The drag selects the first 18 in list order, and
            // a double click also stops at 18, all villagers.
            for (int i = 0; i < 17; i++) Run("key Alpha1");
            string print = Run("drag 400 480 900 200", "print");
            Assert.Equal(18, player.UnitController.SelectedElements.Count);
            Assert.Equal(player.units.Take(18), player.UnitController.SelectedElements);
            Assert.Equal(18, player.units.Count(u => u.Selected));
            Assert.Contains("icons 18", print);
            Run("wait 40", "dblclick " + On(Unit<Villager>()));
            Assert.Equal(18, player.UnitController.SelectedElements.Count);
            Assert.All(player.UnitController.SelectedElements, c => Assert.IsType<Villager>(c));
        }

        [Fact]
        public void CarryingOneResourceRefusesTheOther()
        {
            OpenGame();
            Villager v1 = Unit<Villager>(0), v2 = Unit<Villager>(1);
            v1.wood = 10;
            v2.gold = 10;
            string log = Run("click " + On(v1), "rclick " + On(Find<GoldMine>()));
            Assert.Contains("You can`t mine, you have wood!", log);
            Assert.False(v1.mining);
            log = Run("wait 40", "click " + On(v2), "rclick " + On(Find<Wood>()));
            Assert.Contains("You can`t chop, you have gold!", log);
            Assert.False(v2.choping);
        }

        /// <summary>Issue 13: with no town hall to take the load, a full villager stops and keeps it.</summary>
        [Fact]
        public void FullVillagerWithNoTownHallStops()
        {
            OpenGame();
            // An empty townHalls array leaves nowhere to deliver; after 900 frames the villager
            // holds 50 gold, the load Gather's villager delivered, and stands still.
            player.townHalls = new Transform[0];
            Villager v = Unit<Villager>();
            string log = Run("click " + On(v), "rclick " + On(Find<GoldMine>()), "wait 900");
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(50, v.gold);
            Assert.Equal(0f, v.NavMeshAgent.velocity.magnitude);
        }

        [Fact]
        public void ResourcesThatRunOutAreRemoved()
        {
            OpenGame();
            Villager v1 = Unit<Villager>(0), v2 = Unit<Villager>(1);
            Wood tree = Object.FindObjectsOfType<Wood>().First(w => w.name == "Tree0");
            tree.Logs = 10;
            Find<GoldMine>().GoldOre = 10;
            Run("click " + On(v1), "rclick " + On(tree), "wait 40", "click " + On(v2), "rclick " + On(Find<GoldMine>()), "wait 480");
            // Unity's bool conversion reads a destroyed object as false. Both resources ran out,
            // v1 moved on to Tree1 and kept chopping, and v2 stopped with the 10 gold it got.
            Assert.False(tree);
            Assert.Null(Find<GoldMine>());
            Assert.Equal("Tree1", v1.targetResource.name);
            Assert.InRange(v1.wood, 15, 50);
            Assert.Equal(10, v2.gold);
            Assert.False(v2.mining);
        }

        [Fact]
        public void GhostRefusedOnUnevenGroundAndCancelledByRightClick()
        {
            OpenGame();
            player.Wood = 99;
            // 99 wood is one short of the 100 a house costs, so no ghost appears; with 2000, two
            // build requests still give a single ghost, red over the uneven ground at (11, 12).
            Run("click " + On(Unit<Villager>()), "mouse " + At(11f, 12f), "button build");
            Assert.Null(Find<PlaceableBuild>());
            player.Wood = 2000;
            Run("button build", "button build", "wait 1");
            PlaceableBuild ghost = Find<PlaceableBuild>();
            Assert.Single(Object.FindObjectsOfType<PlaceableBuild>());
            Assert.Equal(Color.red, ghost.GetComponent<MeshRenderer>().material.color);
            // A click on a red ghost does not place it, and the player stays in DraggingBuild.
            // Over (6, 12) the red clears, and a right click destroys the ghost, returns to
            // Default and charges nothing.
            Run("click " + At(11f, 12f));
            Assert.True(ghost);
            Assert.Equal(PlayerStates.DraggingBuild, player.CurrState);
            Run("mouse " + At(6f, 12f));
            Assert.NotEqual(Color.red, ghost.GetComponent<MeshRenderer>().material.color);
            Run("rclick " + At(6f, 12f), "wait 60");
            Assert.False(ghost);
            Assert.Equal(PlayerStates.Default, player.CurrState);
            Assert.Null(Find<WoodHouse>());
            Assert.Equal(2000, player.Wood);
        }
    }
}
