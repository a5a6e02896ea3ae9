/*
 * Drives the Game scene through text commands and checks units, camera, selection, orders,
 * gathering and building against the player's fields. Every test here starts with OpenGame. It
 * opens the scene and caches the Player and the registry's ClickableUIManager, which Unit, Icons
 * and PanelColour read afterwards. At and On turn world points and components into screen
 * coordinates for the click, rclick, drag and mouse commands. Each test issues its input as text,
 * waits a number of frames, then asserts on state or on the printed and logged output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The Game scene with the player, its units and screen positions at hand.</summary>
    public abstract class PlayerSceneTest : SceneTest
    {
        /// <summary>
        /// Both fields are null until OpenGame runs, so any helper that reads them needs OpenGame
        /// first.
        /// </summary>
        protected Player player;
        protected ClickableUIManager ui;

        protected void OpenGame()
        {
            Open();
            player = Find<Player>();
            ui = ObjRegistry.GetObj<ClickableUIManager>();
        }

        /// <summary>
        /// Counts only units of type T, in the player's list order, so Unit&lt;Villager&gt;(1) is
        /// the second villager even when other types come between; ElementAt throws when there are
        /// fewer than n + 1 of them.
        /// </summary>
        protected T Unit<T>(int n = 0) where T : BaseUnit { return player.units.OfType<T>().ElementAt(n); }

        /// <summary>
        /// Projects a point on the ground plane (y = 0) through the main camera at call time, so
        /// once the camera moves, the same x and z give a different screen point.
        /// </summary>
        protected static string At(float x, float z) { return Cmd(Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z))); }

        /// <summary>
        /// GetComponentInChildren searches the object itself first, then its children, and reads
        /// the first Healthbar it finds.
        /// </summary>
        protected static float Hp(Component c) { return c.GetComponentInChildren<Healthbar>().CurrHp; }

        protected static string On(Component c) { return Cmd(ScreenOf(c)); }

        /// <summary>
        /// Takes only active children of the icons frame, in hierarchy order, so the array's length
        /// is the number of icons shown; BoxSelect matches these colours to panel colours to tell
        /// each icon's unit type.
        /// </summary>
        protected Color[] Icons()
        {
            return ui.imagesFrame.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<UnityEngine.UI.RawImage>().color).ToArray();
        }

        /// <summary>
        /// Picks the first clickable interface that carries a T and returns the colour of its
        /// ImageWhenSelected child; First throws if no panel has a T.
        /// </summary>
        protected Color PanelColour<T>() where T : BaseClickableUI
        {
            return ui.clickableInterfaces.First(p => p.GetComponent<T>() != null).transform.Find("ImageWhenSelected").GetComponent<UnityEngine.UI.RawImage>().color;
        }
    }

    public class GameJobTests : PlayerSceneTest
    {
        [Fact]
        public void Start()
        {
            OpenGame();
            Assert.NotNull(player.UnitController);
            Assert.Equal(5, player.units.Count);
            Assert.All(player.units, u => Assert.Equal(0f, u.NavMeshAgent.velocity.magnitude));
            Assert.All(player.units, u => Assert.False(u.Selected));
            Assert.All(ui.clickableInterfaces, p => Assert.False(p.activeSelf));
            // The pattern accepts any panel name, but the selection must be empty with no icons.
            Assert.Matches(@"selection \[\] panel \w+ icons 0", Run("print"));
            // Issue 8: a print right after the scene opens shows it.
            Assert.Matches(@"selection \[\] panel \w+ icons 0", Run("load Game", "print"));
        }

        [Fact]
        public void PanTheCamera()
        {
            OpenGame();
            Transform rig = player.playerCamParentTransform;
            Run("hold RightArrow 30");
            float released = rig.position.x;
            // The 60 frames after release show the rig still drifting at least one more unit to
            // the right, yet staying below 5.2.
            Run("wait 60");
            Assert.InRange(released, 0.5f, 4f);
            Assert.InRange(rig.position.x, released + 1f, 5.2f);
            // With the pointer held at 640 719 for 60 frames, the rig moves along z while its
            // height stays at 22.
            Run("mouse 640 719", "wait 60");
            Assert.InRange(rig.position.z, -14f, -6f);
            Assert.Equal(22f, rig.position.y, 3);
        }

        [Fact]
        public void Zoom()
        {
            OpenGame();
            RtsCam cam = Find<RtsCam>();
            Vector3 start = cam.transform.position;
            Run("wait 30", "scroll 1", "scroll -1");
            // The scroll -1 straight after scroll 1 leaves point 2 in place, 8 units from the
            // start, whereas the same scroll after a 30-frame wait returns to point 1, 0 units
            // from the start.
            Assert.Equal(2, cam.selectedScrollingPoint);
            Assert.Equal(8f, Vector3.Distance(start, cam.transform.position), 3);
            Run("wait 30", "scroll -1");
            Assert.Equal(1, cam.selectedScrollingPoint);
            Assert.Equal(0f, Vector3.Distance(start, cam.transform.position), 3);
        }

        [Fact]
        public void TrainUnits()
        {
            OpenGame();
            Run("key Alpha1", "key Alpha2", "key Alpha3", "key Alpha4");
            // 1000 - 500 leaves 500 gold; the new units follow the five starting ones in purchase
            // order, all at the respawn point.
            Assert.Equal(1000 - 50 - 100 - 150 - 200, player.Gold);
            Assert.Equal(14, player.Population);
            Assert.Equal(new[] { "Villager", "Soldier", "Knight", "Catapult" }, player.units.Skip(5).Select(u => u.GetType().Name));
            Assert.All(player.units.Skip(5), u => Assert.Equal(player.respawnUnits.position, u.transform.position));
        }

        [Fact]
        public void SelectAUnit()
        {
            OpenGame();
            Villager v = Unit<Villager>();
            string print = Run("click " + On(v), "print");
            Assert.True(v.Selected);
            Assert.True(v.GetComponentInChildren<cakeslice.Outline>().enabled);
            Assert.True(v.HpBar.activeSelf);
            Assert.Equal(ClickableTypes.Villager, ui.CurrShownClickable);
            Assert.Contains("selection [Villager] panel Villager icons 1", print);
            Assert.Contains("sounds: villager-selected", print);
            // 40 frames is beyond the half second (30 frames) in which a second click counts as a
            // double click; a click on empty ground at (0, -8) then clears the selection, the hp
            // bar and every panel.
            print = Run("wait 40", "click " + At(0f, -8f), "print");
            Assert.False(v.Selected);
            Assert.False(v.HpBar.activeSelf);
            Assert.Contains("selection [] panel Invalid icons 0", print);
            Assert.All(ui.clickableInterfaces, p => Assert.False(p.activeSelf));
        }

        [Fact]
        public void BoxSelect()
        {
            OpenGame();
            // The left button is held by hand across three mouse moves, so the box is drawn
            // mid-drag. The first rectangle spans 570..760 by 440..380 in screen space, which
            // becomes 190 wide and 60 high at GUI y = 720 - 440 = 280.
            Input.SetMouseButton(0, true);
            Run("mouse 570 440", "mouse 660 410", "mouse 760 380", "wait 1");
            Assert.Equal(5, GUI.LastFrameDrawn.Count);
            Assert.Equal(new Rect(570f, 280f, 190f, 60f), GUI.LastFrameDrawn[0]);
            Input.SetMouseButton(0, false);
            Run("wait 2");
            Assert.Empty(GUI.LastFrameDrawn);
            // Four of the five units fall in the box. The panel shows Villager, and the icons
            // follow the selection: two villagers, a knight, a soldier.
            Assert.Equal(new[] { true, true, true, true, false }, player.units.Select(u => u.Selected));
            Assert.Equal(ClickableTypes.Villager, ui.CurrShownClickable);
            Color v = PanelColour<VillagerUI>(), k = PanelColour<KnightUI>(), s = PanelColour<SoldierUI>();
            Assert.Equal(new[] { v, v, k, s }, Icons());
        }

        [Fact]
        public void DoubleClick()
        {
            OpenGame();
            // A double click on the second villager selects both villagers and no unit of another
            // type.
            string print = Run("dblclick " + On(Unit<Villager>(1)), "print");
            Assert.Contains("selection [Villager, Villager] panel Villager icons 2", print);
            Assert.False(Unit<Soldier>().Selected);
        }

        [Fact]
        public void Move()
        {
            OpenGame();
            // Alpha1 buys a sixth unit, so the drag takes all six; after the order, every agent's
            // speed lies between 3 and 3.6.
            string print = Run("key Alpha1", "drag 450 440 800 250", "rclick " + At(0f, -10f), "print", "wait 30");
            Assert.Contains("villager-order", print);
            Assert.All(player.units, u => Assert.InRange(u.NavMeshAgent.speed, 3f, 3f * 1.2f));
            Run("wait 400");
            // Slots are matched by index in the player's list: the first on the clicked point,
            // then alternating 2, 2, 4 and 4 units left and right, and the sixth in a second row
            // at z = -8.
            Vector3[] slots = { new Vector3(0f, 0f, -10f), new Vector3(-2f, 0f, -10f), new Vector3(2f, 0f, -10f), new Vector3(-4f, 0f, -10f), new Vector3(4f, 0f, -10f), new Vector3(0f, 0f, -8f) };
            for (int i = 0; i < 6; i++)
            {
                Assert.InRange(Vector3.Distance(player.units[i].transform.position, slots[i]), 0f, 0.5f);
                Assert.Equal(0f, player.units[i].NavMeshAgent.velocity.magnitude);
            }
        }

        [Fact]
        public void Gather()
        {
            OpenGame();
            Villager v = Unit<Villager>();
            Run("click " + On(v), "rclick " + On(Find<GoldMine>()), "wait 360");
            // After 360 frames the villager carries 10 to 20 gold; 740 frames later it has
            // delivered 50 (1000 to 1050), holds none and is mining again.
            Assert.InRange(v.gold, 10, 20);
            Run("wait 740");
            Assert.Equal(1050, player.Gold);
            Assert.True(v.mining);
            Assert.Equal(0, v.gold);
            // Issue 13: a selected town hall takes no order on a resource or a building, and nothing is logged.
            string log = Run("click " + On(Find<TownHall>()), "rclick " + On(Find<GoldMine>()), "rclick " + On(Find<TownHall>()));
            Assert.Equal(new Clickable[] { Find<TownHall>() }, player.UnitController.SelectedElements);
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void ResumeABuilding()
        {
            OpenGame();
            Villager v = Unit<Villager>();
            Run("click " + On(v), "mouse " + At(-3f, -7f), "button build", "click " + At(-3f, -7f), "wait 150");
            WoodHouse house = Find<WoodHouse>();
            // A right click elsewhere pulls the builder away, so the house's hit points stay fixed
            // over the next 60 frames.
            Run("click " + On(v), "rclick " + At(-2f, 4f), "wait 60");
            float hp = Hp(house);
            Assert.False(house.BeingBuilt);
            Run("wait 60");
            Assert.Equal(hp, Hp(house));
            // Issue 13: a right click on it with no villager selected (a villager just deleted, then a soldier) logs nothing.
            string log = Run("click " + On(Unit<Villager>(1)), "key Delete", "rclick " + On(house), "click " + On(Unit<Soldier>()), "rclick " + On(house), "rclick " + At(4f, -8f));
            Assert.DoesNotContain("Exception", log);
            Run("wait 40", "click " + On(v));
            // A right click on the unfinished house with its villager selected resumes the work:
            // 180 frames add 5 to 20 hit points.
            Run("rclick " + On(house), "wait 180");
            Assert.True(house.BeingBuilt);
            Assert.Same(house, v.BuildBeingBuilt);
            Assert.InRange(Hp(house) - hp, 5f, 20f);
        }

        [Fact]
        public void DeliverAtATownHall()
        {
            OpenGame();
            Run("key Alpha1");
            Villager v = (Villager)player.units[5];
            v.wood = 30;
            Vector3 a = ScreenOf(v), b = ScreenOf(Unit<Catapult>());
            // A box from just outside the new villager to just outside the catapult selects both,
            // with the catapult listed first, so a villager that is not first still takes the
            // delivery order.
            Run(string.Format("drag {0:F0} {1:F0} {2:F0} {3:F0}", a.x - 20, a.y + 20, b.x + 20, b.y - 20));
            Assert.Equal(new Clickable[] { Unit<Catapult>(), v }, player.UnitController.SelectedElements);
            Run("rclick " + On(Find<TownHall>()), "wait 300");
            // The 30 wood carried raise the stock to 2030, and the villager ends within 3 units of
            // the hall.
            Assert.Equal(2030, player.Wood);
            Assert.Equal(0, v.wood);
            Assert.InRange(Vector3.Distance(v.transform.position, Find<TownHall>().transform.position), 0f, 3f);
            // Issue 13: a villager first in the selection delivers there too.
            Villager first = Unit<Villager>();
            first.gold = 20;
            Run("wait 40", "click " + On(first), "rclick " + On(Find<TownHall>()), "wait 300");
            // Alpha1 spent 50 gold earlier, so 950 + 20 delivered gives 970.
            Assert.Equal(970, player.Gold);
            Assert.Equal(0, first.gold);
        }

        [Fact]
        public void Build()
        {
            OpenGame();
            Villager v = Unit<Villager>();
            Run("click " + On(v), "mouse " + At(-4f, -6f), "button build", "mouse " + At(-3f, -7f));
            PlaceableBuild ghost = Find<PlaceableBuild>();
            // The ghost follows the pointer: moved from (-4, -6) to (-3, -7), it sits within 0.05
            // of the latter.
            Assert.InRange(Vector3.Distance(new Vector3(-3f, 0f, -7f), ghost.transform.position), 0f, 0.05f);
            Run("click " + At(-3f, -7f), "wait 120");
            WoodHouse house = Find<WoodHouse>();
            Assert.Null(Find<PlaceableBuild>());
            // Placing the house takes 100 wood from 2000 and 20 gold from 1000.
            Assert.Equal(1900, player.Wood);
            Assert.Equal(980, player.Gold);
            Assert.True(house.BeingBuilt);
            Assert.Equal("WoodHouse-first", house.GetComponent<MeshFilter>().mesh.name);
            Run("wait 300");
            // The mesh goes from first to second to finished as construction runs; hit points
            // climb to maxHp, and the villager is released at the end.
            Assert.Equal("WoodHouse-second", house.GetComponent<MeshFilter>().mesh.name);
            Assert.InRange(Hp(house), 50f, 99f);
            Run("wait 360");
            Assert.Equal(BaseBuild.BuildState.Finished, house.ConstructionState);
            Assert.Equal("WoodHouse-finished", house.GetComponent<MeshFilter>().mesh.name);
            Assert.Equal(house.maxHp, Hp(house));
            Assert.False(house.BeingBuilt);
            Assert.Null(v.BuildBeingBuilt);
            Assert.Equal(0f, v.NavMeshAgent.velocity.magnitude);
            // Issue 13: a request whose ray misses the ground spawns nothing and leaves the next one free.
            Run("mouse 640 2000", "button build", "mouse 640 360", "button build");
            Assert.Single(Object.FindObjectsOfType<PlaceableBuild>());
        }
    }
}
