using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 13-18 of the Game scene, and the rules and mended slips they rest on.</summary>
    public class CombatAndWorldJobTests : SceneTest
    {
        static string At(Vector3 world) { return Cmd(Camera.main.WorldToScreenPoint(world)); }

        static bool Near(Vector3 a, Vector3 b, float distance = 0.1f) { return Vector3.Distance(a, b) < distance; }

        /// <summary>Night falls at frame 1800; a nest that counts 1 s spawns one creep then.</summary>
        Creep NightCreep()
        {
            SpiderNest nest = Find<SpiderNest>();
            nest.secsToSpawn = 1f;
            Run("wait 1870");
            nest.secsToSpawn = 1000f;
            return Find<Creep>();
        }

        void Until(Func<bool> condition, int frames = 4000)
        {
            for (int f = 0; f < frames && !condition(); f++) Run("wait 1");
            Assert.True(condition());
        }

        /// <summary>Runs frame by frame while the target lives: the frames on which it lost hit points, and how many.</summary>
        List<(int frame, float lost)> Hits(Clickable target, int frames)
        {
            List<(int, float)> hits = new List<(int, float)>();
            for (int f = 0; f < frames && !target.Dead; f++)
            {
                float hp = target.CurrHp;
                Run("wait 1");
                if (hp > target.CurrHp) hits.Add((f, hp - target.CurrHp));
            }
            return hits;
        }

        /// <summary>The hits of the given damage (or of one of the others) come the given seconds apart.</summary>
        static void AssertEvery(float seconds, List<(int frame, float lost)> hits, params float[] damages)
        {
            int[] frames = hits.Where(h => damages.Contains(h.lost)).Select(h => h.frame).ToArray();
            Assert.True(frames.Length >= 2, "hits on frames " + string.Join(",", frames));
            for (int i = 1; i < frames.Length; i++)
                Assert.InRange(frames[i] - frames[i - 1], seconds * 60f - 1f, seconds * 60f + 1.5f);
        }

        [Fact]
        public void Fight()
        {
            Open();
            Soldier soldier = Find<Soldier>();
            Knight knight = Find<Knight>();
            Creep creep = NightCreep();
            List<(int frame, float lost)> hits = Hits(creep, 900);
            Assert.True(creep.Dead);
            // The soldier takes 5 every 1.1 s, the knight 8 every 1.3 s, now and then on the same frame.
            float both = soldier.damage + knight.damage;
            AssertEvery(1.1f, hits, soldier.damage, both);
            AssertEvery(1.3f, hits, knight.damage, both);
            string sounds = Run("print").Split('\n').Single(l => l.StartsWith("sounds:"));
            Assert.Contains("soldier-attack", sounds);
            Assert.Contains("knight-attack", sounds);
            Run("wait 600");
            Assert.True(Near(new Vector3(2f, 0f, 2f), soldier.transform.position));
            Assert.True(Near(new Vector3(4f, 0f, 2f), knight.transform.position));
        }

        /// <summary>Issue 13: guards whose creep strays beyond their reach, with no other near their posts, let it go.</summary>
        [Fact]
        public void GuardsLetACreepThatStraysGo()
        {
            Open();
            Soldier soldier = Find<Soldier>();
            Knight knight = Find<Knight>();
            Creep creep = NightCreep();
            Until(() => soldier.Enemy == creep && knight.Enemy == creep);
            creep.transform.position = new Vector3(0f, 0f, 40f);
            Assert.DoesNotContain("Exception", Run("wait 2"));
            Assert.Null(soldier.Enemy);
            Assert.Null(knight.Enemy);
        }

        /// <summary>Issue 5: a soldier that spots a creep on the first frame it runs goes through RunSoldier to
        /// AttackModeSoldier, whose timer once ran twice a frame (hits 0.55 s apart).</summary>
        [Fact]
        public void SoldierRunningIntoACreepHitsOncePerReload()
        {
            Open();
            Soldier soldier = Find<Soldier>();
            Run("click " + Cmd(ScreenOf(Find<Knight>())), "key Delete");
            Creep creep = NightCreep();
            // The creep comes in sight as the ordered soldier starts to run.
            Vector3 spot = new Vector3(2f, 0f, 6f);
            Run("click " + Cmd(ScreenOf(soldier)), "rclick " + At(spot));
            creep.transform.position = spot;
            AssertEvery(1.1f, Hits(creep, 250), soldier.damage);
            BaseStateMachine machine = (BaseStateMachine)typeof(Soldier).GetField("soldierStateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(soldier);
            Assert.Equal((int)StateIdentifiers.SoldierStates.ATTACK_MODE_SOLDIER, machine.CurrState);
        }

        [Fact]
        public void Die()
        {
            Open();
            Player player = Find<Player>();
            Villager villager = Find<Villager>();
            Catapult catapult = Find<Catapult>();
            for (int i = 0; i < 6; i++) Run("key L");
            // Issue 2: the health bar keeps hit points within 0..max; the sixth L leaves the villager at 0, dead.
            Assert.Equal(0f, villager.CurrHp);
            Assert.True(villager.Dead);
            Assert.Equal(60f, catapult.CurrHp);
            Assert.DoesNotContain(villager, player.units);

            Soldier soldier = Find<Soldier>();
            Run("click " + Cmd(ScreenOf(soldier)), "key Delete");
            Assert.True(soldier.Dead);
            Assert.Empty(player.UnitController.SelectedElements);
            Assert.DoesNotContain(soldier, player.units);
            Rigidbody ragdoll = soldier.RagdollRigidBody.Single();
            Run("wait 60");
            Assert.False(ragdoll.isKinematic);
            Assert.True(ragdoll.transform.position.y < 0.5f);
            // It lies 8 s, sinks 3 s, and is gone.
            Run("wait 410");
            Assert.Equal(0f, soldier.transform.position.y);
            Run("wait 60");
            Assert.True(soldier.transform.position.y < -0.5f);
            Run("wait 180");
            Assert.True(soldier == null);
            Assert.DoesNotContain("Soldier pos", Run("print"));
        }

        [Fact]
        public void Catapult()
        {
            Open();
            Catapult catapult = Find<Catapult>();
            Knight knight = Find<Knight>();
            // Shoot mode needs a catapult in the selection.
            Run("click " + Cmd(ScreenOf(knight)), "button shoot", "wait 2");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<CatapultStone>());

            Run("click " + Cmd(ScreenOf(catapult)), "rclick " + At(new Vector3(4f, 0f, -14f)), "wait 20", "button shoot", "wait 1");
            Vector3 stopped = catapult.transform.position;
            Run("mouse " + At(new Vector3(12f, 0f, stopped.z)), "wait 30");
            Assert.True(Near(stopped, catapult.transform.position));
            Assert.True(Near(Vector3.right, catapult.transform.forward, 0.02f));
            CatapultStone marker = UnityEngine.Object.FindObjectOfType<CatapultStone>(); // a stone without collider
            Assert.True(Near(new Vector3(12f, 0f, stopped.z), marker.transform.position, 0.5f));

            // The throw's click selects the knight: the catapult leaves shoot mode and the marker goes.
            Run("click " + Cmd(ScreenOf(knight)), "wait 2");
            Assert.True(marker == null);
            Assert.False(catapult.Selected);
            Run("wait 120");
            Assert.Equal(knight.maxHp - catapult.damage, knight.CurrHp);
        }

        [Fact]
        public void CreepsAtNight()
        {
            Open();
            Villager[] villagers = UnityEngine.Object.FindObjectsOfType<Villager>();
            Villager nearest = villagers.Single(v => v.transform.position.x == 0f), other = villagers.Single(v => v != nearest);
            Catapult catapult = Find<Catapult>();
            // The soldier and the knight die, or they would fight the creep; the second villager walks
            // nearer to the nest than the units before and after it in the player's list.
            Run("drag 670 380 760 425", "key Delete", "click " + Cmd(ScreenOf(nearest)), "rclick " + At(new Vector3(0f, 0f, 5f)));
            // Only night counts: the first creep comes 20 s into the night, at frame 3000, not 20 s into the game.
            Run("wait 2980");
            Until(() => Find<Creep>() != null, 40);
            Assert.InRange(Time.frameCount, 2998, 3002);
            Creep creep = Find<Creep>();
            Vector3 post = creep.transform.position;
            Run("wait 360");
            Assert.InRange(nearest.CurrHp, 0f, nearest.maxHp - creep.damage);
            Assert.Equal(other.maxHp, other.CurrHp);
            Assert.Equal(catapult.maxHp, catapult.CurrHp);
            // With no player unit left, it walks back to its post.
            Run("click " + Cmd(ScreenOf(nearest)), "key Delete", "drag 580 280 760 420", "key Delete", "wait 400");
            Assert.True(Near(post, creep.transform.position));
            Assert.Null(creep.Enemy);
            Assert.False(creep.NavMeshAgent.hasPath);
        }

        /// <summary>Issue 5 too: the lamps fade along their Cubic curve, where linear would give 0.8 and 1.2.</summary>
        [Fact]
        public void DayAndNight()
        {
            Open();
            DayNightCycleController clock = ObjRegistry.GetObj<DayNightCycleController>();
            Light lamp = Find<BuildingLight>().GetComponent<Light>();
            Run("wait 400");
            Assert.Equal(DayNightCycleState.Highnoon, clock.CurrState);
            Assert.Equal(0f, lamp.intensity);
            Until(() => clock.CurrState == DayNightCycleState.Sunset);
            Assert.Contains("events: sunset at 17 : 00", Run("print"));
            // A fade lasts 1800 game seconds, 75 frames: 30 frames in, 0.6 of it remains.
            Run("wait 30");
            Assert.Equal(2f * (1f - 0.216f), lamp.intensity, 2);
            Run("wait 50");
            Assert.Equal(2f, lamp.intensity);
            Until(() => clock.IsNight());
            Assert.Equal("20 : 00", MathUtils.HourFormat24(clock.CurrHour));
            Until(() => clock.CurrState == DayNightCycleState.Sunrise);
            Assert.Contains("events: day at 06 : 00", Run("print"));
            Run("wait 30");
            Assert.Equal(2f * 0.216f, lamp.intensity, 2);
            Run("wait 50");
            Assert.Equal(0f, lamp.intensity);
        }

        /// <summary>A frame that spans several phases still enters each of them, so no phase's event is lost.</summary>
        [Fact]
        public void ClockEntersEveryPhaseALongFrameSpans()
        {
            Open();
            ObjRegistry.GetObj<DayNightCycleController>().dayLengthInSeconds = 0.05f;
            // 8 game hours a frame: 16h, then 0h past sunset, then 8h past sunrise.
            Assert.Contains("events: sunset at 00 : 00, day at 08 : 00", Run("wait 3", "print"));
        }

        [Fact]
        public void Menu()
        {
            Open();
            CameraSwitch cameras = Find<CameraSwitch>();
            Assert.Equal("Overview Camera", cameras.text.text);
            Run("button nextcamera");
            Assert.Equal("Gate Camera", cameras.text.text);
            Assert.Equal(new[] { false, true, false }, cameras.objects.Select(o => o.activeSelf));
            Run("button nextcamera", "button nextcamera");
            Assert.Equal("Overview Camera", cameras.text.text);
            Assert.Contains("OpenURL: https://example.org/rts", Run("button url"));

            MusicManager music = ObjRegistry.GetObj<MusicManager>();
            Player player = Find<Player>();
            Run("key Alpha1", "click 70 695", "wait 1"); // the LevelReset element
            Assert.NotSame(player, Find<Player>());
            Assert.Equal(1000, Find<Player>().Gold);
            // Issue 2: the registry keeps the first of the two managers; the reloaded clock replaced the destroyed one.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MusicManager>().Length);
            Assert.Same(music, ObjRegistry.GetObj<MusicManager>());
            Assert.Same(Find<DayNightCycleController>(), ObjRegistry.GetObj<DayNightCycleController>());

            PauseMenu pause = Find<PauseMenu>();
            Run("button scene");
            Assert.False(pause.gameObject.activeSelf);
            Assert.Null(Find<Player>());
            Assert.NotNull(Find<ExampleWheelController>());
            Assert.Contains(music, UnityEngine.Object.FindObjectsOfType<MusicManager>());
            // Issue 8: a button the open scene lacks is a wrong line, and the next command still runs.
            Assert.StartsWith("usage:", Run("button build"));
            Assert.Contains("radius 25.0", Run("print"));
        }
    }
}
