// The host's part of the engine: the project's settings (layers, shaders, script order) and its two
// scenes, built in code the way the scripts read them. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.SceneUtils;

namespace Host
{
    /// <summary>
    /// Builds the project settings and both scenes in code. Setup registers each scene under its
    /// name with a callback that stamps OpenedAt and then runs BuildGame or BuildSamples. Session
    /// reads OpenedAt and DayEvents. The helpers below build prefabs with EngineLoop.MakePrefab and
    /// place copies with Instantiate.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Filled by the clock's day and sunset handlers in BuildGame and drained by Session.Print.
        /// Only Setup clears it, so reloading a scene keeps events not yet printed.
        /// </summary>
        public static readonly List<string> DayEvents = new List<string>();

        /// <summary>The frame count at which the open scene was built.</summary>
        public static int OpenedAt { get; private set; }

        /// <summary>The project's settings and scene list; resets the engine.</summary>
        public static void Setup()
        {
            EngineLoop.Reset();
            DayEvents.Clear();
            // Names layers 8 to 11. Layer and every Box call look layers up by name, so Terrain,
            // Clickable, Resources and Enemy depend on these lines.
            LayerMask.SetLayerName(8, "Terrain");
            LayerMask.SetLayerName(9, "Clickable");
            LayerMask.SetLayerName(10, "Resources");
            LayerMask.SetLayerName(11, "Enemy");
            // Registers the shader names that NewMaterial finds through Shader.Find.
            foreach (string shader in new[] { "Standard", "Custom/MotionVectors", "Custom/Raymarch", "Hidden/Post FX/Fog" })
                Shader.Add(shader);
            // Script Execution Order: input is read first, the unit controller runs after the units.
            EngineLoop.SetExecutionOrder(typeof(Player), -100);
            EngineLoop.SetExecutionOrder(typeof(UnitController), 100);
            // Assets live in a folder under the temp path. Creating the Clouds folder lets
            // PrintSamples list it even when it is empty. CreateDirectory does nothing if the
            // folder already exists, so Setup can run again.
            string data = Path.Combine(Path.GetTempPath(), "rts-host-assets");
            Directory.CreateDirectory(Path.Combine(data, "Art", "Textures", "Clouds"));
            Application.dataPath = data;
            // Each callback stamps OpenedAt before building, so Session.Run can tell when a scene
            // has not yet had its first frame.
            SceneManager.AddScene("Game", () => { OpenedAt = Time.frameCount; BuildGame(); });
            SceneManager.AddScene("Samples", () => { OpenedAt = Time.frameCount; BuildSamples(); });
        }

        /// <summary>
        /// Resolves a layer name set in Setup to its index.
        /// </summary>
        static int Layer(string name) { return LayerMask.NameToLayer(name); }

        /// <summary>
        /// SetParent with worldPositionStays false keeps localPosition relative to the parent. With
        /// no parent, the object is a root at that position.
        /// </summary>
        static GameObject Make(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>
        /// Adds the collider and layer, then the component T, and returns T so the caller can set
        /// its fields.
        /// </summary>
        static T Box<T>(GameObject go, Vector3 size, Vector3 center, string layer) where T : Component, new()
        {
            Box(go, size, center, layer);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The center lifts the box so it rests on the object's origin: size y 2 with center y 1
        /// spans 0 to 2.
        /// </summary>
        static void Box(GameObject go, Vector3 size, Vector3 center, string layer)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = center;
            go.layer = Layer(layer);
        }

        /// <summary>
        /// Depends on the shader name having been added in Setup.
        /// </summary>
        static Material NewMaterial(string shader, Color color) { return new Material(Shader.Find(shader)) { color = color }; }

        /// <summary>
        /// Clips carry only a name, which is what Sounds prints.
        /// </summary>
        static AudioClip Clip(string name) { return new AudioClip { name = name }; }

        /// <summary>
        /// A box of height 1 centred at -0.5 spans y -1 to 0, so the ground's top is at y 0.
        /// </summary>
        static Terrain Ground(float size)
        {
            GameObject ground = Make("Ground", null, Vector3.zero);
            Terrain terrain = Box<Terrain>(ground, new Vector3(size, 1f, size), new Vector3(0f, -0.5f, 0f), "Terrain");
            terrain.terrainData = new TerrainData { heightmapResolution = 65, size = new Vector3(size, 10f, size) };
            return terrain;
        }

        /// <summary>
        /// Puts the bar 2.5 above the object, with an empty Bar child as its hpBarObject. Print
        /// reads CurrHp from this component.
        /// </summary>
        static Healthbar HealthbarChild(GameObject unit)
        {
            GameObject bar = Make("Healthbar", unit.transform, new Vector3(0f, 2.5f, 0f));
            Healthbar healthbar = bar.AddComponent<Healthbar>();
            healthbar.hpBarObject = Make("Bar", bar.transform, Vector3.zero);
            return healthbar;
        }

        /// <summary>
        /// Each call makes a new prefab with a rigidbody, a sphere collider of radius 0.3 and a
        /// CatapultStone. Game uses it as the catapult's bullet, Samples as the launcher's.
        /// </summary>
        static GameObject Stone()
        {
            GameObject stone = EngineLoop.MakePrefab(new GameObject("Stone"));
            stone.AddComponent<Rigidbody>();
            stone.AddComponent<SphereCollider>().radius = 0.3f;
            stone.AddComponent<CatapultStone>();
            return stone;
        }

        /// <summary>
        /// Builds a unit prefab of type T. It gets a 1 by 2 by 1 box standing on its origin, a
        /// navigation agent and obstacle, a healthbar, an outline and a ragdoll child. Units go on
        /// Clickable unless a layer is given, as with Creep's Enemy.
        /// </summary>
        static T UnitPrefab<T>(string name, float maxHp, float speed, string layer = "Clickable") where T : BaseUnit, new()
        {
            GameObject go = EngineLoop.MakePrefab(new GameObject(name));
            T unit = Box<T>(go, new Vector3(1f, 2f, 1f), new Vector3(0f, 1f, 0f), layer);
            unit.maxHp = maxHp;
            unit.speed = speed;
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<NavMeshObstacle>();
            // Creep gets the Animation component, and every other unit gets an Animator.
            if (unit is Creep) go.AddComponent<Animation>();
            else go.AddComponent<Animator>();
            HealthbarChild(go);
            Make("Outline", go.transform, Vector3.zero).AddComponent<cakeslice.Outline>();
            GameObject ragdoll = Make("Ragdoll", go.transform, new Vector3(0f, 1f, 0f));
            ragdoll.AddComponent<Rigidbody>();
            ragdoll.AddComponent<CharacterJoint>();
            ragdoll.AddComponent<SphereCollider>().radius = 0.2f;
            // Clip names come from the lowercased prefab name: Knight gives knight-selected,
            // knight-order and knight-attack, which appear in the sounds line.
            string key = name.ToLowerInvariant();
            unit.onSelectedQuotes = new[] { Clip(key + "-selected") };
            unit.onOrderQuotes = new[] { Clip(key + "-order") };
            unit.onAttackSound = Clip(key + "-attack");
            return unit;
        }

        /// <summary>
        /// The three construction meshes are named by stage, so Print's mesh column shows which one
        /// the MeshFilter holds. The house also gets a healthbar, a lamp and an obstacle of radius
        /// 1.5, which matches its 3 by 3 box.
        /// </summary>
        static GameObject WoodHousePrefab()
        {
            GameObject house = EngineLoop.MakePrefab(new GameObject("WoodHouse"));
            WoodHouse build = Box<WoodHouse>(house, new Vector3(3f, 3f, 3f), new Vector3(0f, 1.5f, 0f), "Clickable");
            build.maxHp = 100f;
            build.firstConstructionPrefab = new Mesh { name = "WoodHouse-first" };
            build.secondConstructionPrefab = new Mesh { name = "WoodHouse-second" };
            build.finishedConstructionPrefab = new Mesh { name = "WoodHouse-finished" };
            house.AddComponent<MeshFilter>();
            house.AddComponent<NavMeshObstacle>().radius = 1.5f;
            HealthbarChild(house);
            Lamp(house.transform);
            return house;
        }

        /// <summary>
        /// The Light starts at intensity 0, and Print reports it with three decimals. The same lamp
        /// goes on the town hall and on the house prefab.
        /// </summary>
        static void Lamp(Transform parent)
        {
            GameObject lamp = Make("Lamp", parent, new Vector3(0f, 3f, 0f));
            lamp.AddComponent<Light>().intensity = 0f;
            BuildingLight light = lamp.AddComponent<BuildingLight>();
            light.switchOnTime = 1800f;
            light.switchOffTime = 1800f;
            light.maxLightIntensity = 2f;
            light.interpolationType = InterpolationFunction.Cubic;
        }

        /// <summary>
        /// Ghost prefab the build button uses. It has a half-transparent white material, the real
        /// house prefab to place, the terrain and four height probes.
        /// </summary>
        static GameObject Ghost(GameObject realBuild, Terrain terrain)
        {
            GameObject ghost = EngineLoop.MakePrefab(new GameObject("WoodHouseGhost"));
            ghost.AddComponent<MeshFilter>();
            ghost.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Standard", new Color(1f, 1f, 1f, 0.5f));
            PlaceableBuild placeable = ghost.AddComponent<PlaceableBuild>();
            placeable.realBuildPrefab = realBuild;
            placeable.terrain = terrain;
            placeable.maxGreatestDiffAllowed = 0.5f;
            placeable.placementHeights = new Transform[4];
            for (int i = 0; i < 4; i++)
                placeable.placementHeights[i] = Make("Height" + i, ghost.transform, new Vector3(i % 2 == 0 ? -1.5f : 1.5f, 4f, i < 2 ? -1.5f : 1.5f)).transform;
            return ghost;
        }

        /// <summary>
        /// Copies the prefab at the position with no rotation and returns its T component.
        /// </summary>
        static T Place<T>(GameObject prefab, Vector3 position) where T : Component
        {
            return UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity).GetComponent<T>();
        }

        /// <summary>
        /// Every panel gets the same place and size: x 1120, 150 by 120, with a coloured 40 by 40
        /// ImageWhenSelected child. Only the component type T and the colour tell the panels apart.
        /// </summary>
        static GameObject Panel<T>(Transform canvas, string name, float x, Color color) where T : BaseClickableUI, new()
        {
            GameObject panel = Make(name, canvas, Vector3.zero);
            RectTransform rect = panel.AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(x, 10f);
            rect.sizeDelta = new Vector2(150f, 120f);
            panel.AddComponent<T>();
            GameObject image = Make("ImageWhenSelected", panel.transform, Vector3.zero);
            RectTransform imageRect = image.AddComponent<RectTransform>();
            imageRect.sizeDelta = new Vector2(40f, 40f);
            image.AddComponent<RawImage>().color = color;
            return panel;
        }

        static GameObject UiElement(string name, Transform parent, Vector2 position, Vector2 size)
        {
            GameObject go = Make(name, parent, Vector3.zero);
            RectTransform rect = go.AddComponent<RectTransform>();
            rect.anchoredPosition = position;
            rect.sizeDelta = size;
            return go;
        }

        /// <summary>
        /// Menu prefab that MenuSceneLoader receives: a pause menu, a camera switch with its name
        /// text, a level reset and three cameras.
        /// </summary>
        static GameObject MenuPrefab()
        {
            GameObject menu = EngineLoop.MakePrefab(new GameObject("MenuUI"));
            menu.AddComponent<RectTransform>().sizeDelta = Vector2.zero;
            menu.AddComponent<SceneAndURLLoader>();
            UiElement("PauseMenu", menu.transform, new Vector2(1130f, 680f), new Vector2(140f, 30f)).AddComponent<PauseMenu>();
            CameraSwitch cameraSwitch = UiElement("CameraSwitch", menu.transform, new Vector2(1130f, 640f), new Vector2(140f, 30f)).AddComponent<CameraSwitch>();
            cameraSwitch.text = UiElement("CameraName", cameraSwitch.transform, Vector2.zero, new Vector2(140f, 30f)).AddComponent<Text>();
            string[] names = { "Overview Camera", "Gate Camera", "Forest Camera" };
            cameraSwitch.objects = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // The cameras sit 10 apart along x, at height 30 and 30 back.
                cameraSwitch.objects[i] = Make(names[i], menu.transform, new Vector3(i * 10f, 30f, -30f));
                cameraSwitch.objects[i].AddComponent<Camera>();
                // Only the first camera, Overview Camera, starts active.
                cameraSwitch.objects[i].SetActive(i == 0);
            }
            GameObject reset = UiElement("LevelReset", menu.transform, new Vector2(10f, 680f), new Vector2(120f, 30f));
            reset.AddComponent<LevelReset>();
            reset.AddComponent<Text>().text = "Reset level";
            return menu;
        }

        public static void BuildGame()
        {
            Terrain terrain = Ground(200f);
            GameObject rock = Make("Rock", null, new Vector3(14f, 0f, 12f));
            // The rock shares the Terrain layer with the ground.
            Box(rock, new Vector3(4f, 2f, 4f), new Vector3(0f, 1f, 0f), "Terrain");

            GameObject rig = Make("CameraRig", null, new Vector3(0f, 22f, -16f));
            // The rig sits at height 22 and tilts 55 degrees down; the camera is placed at the
            // rig's origin.
            rig.transform.rotation = Quaternion.Euler(55f, 0f, 0f);
            GameObject camera = Make("Main Camera", rig.transform, Vector3.zero);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            RtsCam rtsCam = camera.AddComponent<RtsCam>();
            rtsCam.scrollingPoints = new Transform[3];
            // Zoom points sit at local z -8, 0 and 8 along the rig; index 1 selects the middle
            // one.
            for (int i = 0; i < 3; i++)
                rtsCam.scrollingPoints[i] = Make("ZoomPoint" + i, rig.transform, new Vector3(0f, 0f, (i - 1) * 8f)).transform;
            rtsCam.selectedScrollingPoint = 1;

            GameObject stone = Stone();
            // Prefab arguments are name, max hp and speed; the knight and the catapult also get
            // damage.
            Villager villagerPrefab = UnitPrefab<Villager>("Villager", 50f, 5f);
            Soldier soldierPrefab = UnitPrefab<Soldier>("Soldier", 100f, 4.5f);
            Knight knightPrefab = UnitPrefab<Knight>("Knight", 150f, 6f);
            knightPrefab.damage = 8f;
            Catapult catapultPrefab = UnitPrefab<Catapult>("Catapult", 120f, 3f);
            catapultPrefab.damage = 25f;
            catapultPrefab.bullet = stone;
            // The throw point is a child of the catapult prefab, so each placed catapult gets its
            // own copy.
            catapultPrefab.throwPosition = Make("ThrowPosition", catapultPrefab.transform, new Vector3(0f, 3f, 0.5f)).transform;

            // Placed directly rather than from a prefab, and given no Healthbar child.
            GameObject townHallObject = Make("TownHall", null, new Vector3(-10f, 0f, 4f));
            TownHall townHall = Box<TownHall>(townHallObject, new Vector3(4f, 3f, 4f), new Vector3(0f, 1.5f, 0f), "Clickable");
            townHall.maxHp = 500f;
            townHallObject.AddComponent<NavMeshObstacle>().radius = 2f;
            Lamp(townHallObject.transform);

            GameObject mine = Make("GoldMine", null, new Vector3(10f, 0f, 6f));
            Box<GoldMine>(mine, new Vector3(3f, 2f, 3f), new Vector3(0f, 1f, 0f), "Resources");
            mine.AddComponent<NavMeshObstacle>().radius = 1.5f;
            // Three trees on the Resources layer, each a 1 by 4 by 1 box.
            Vector3[] trees = { new Vector3(-4f, 0f, 12f), new Vector3(-7f, 0f, 13f), new Vector3(-5f, 0f, 15.5f) };
            for (int i = 0; i < trees.Length; i++)
            {
                GameObject tree = Make("Tree" + i, null, trees[i]);
                Box<Wood>(tree, new Vector3(1f, 4f, 1f), new Vector3(0f, 2f, 0f), "Resources");
                tree.AddComponent<NavMeshObstacle>();
            }

            GameObject house = WoodHousePrefab();
            GameObject playerObject = Make("Player", null, Vector3.zero);
            Player player = playerObject.AddComponent<Player>();
            player.playerCamParentTransform = rig.transform;
            // The build button makes a placeable from this ghost.
            player.placeableBuildTest = Ghost(house, terrain);
            player.villagerPrefab = villagerPrefab.gameObject;
            player.soldierPrefab = soldierPrefab.gameObject;
            player.knigthPrefab = knightPrefab.gameObject;
            player.catapultPrefab = catapultPrefab.gameObject;
            player.respawnUnits = Make("RespawnUnits", null, new Vector3(-4f, 0f, -2f)).transform;
            player.townHalls = new[] { townHallObject.transform };
            // Only the two villagers and the catapult get playerRef. units lists five units in
            // order: villager, villager, soldier, knight, catapult.
            Villager v1 = Place<Villager>(villagerPrefab.gameObject, new Vector3(-2f, 0f, 2f));
            Villager v2 = Place<Villager>(villagerPrefab.gameObject, new Vector3(0f, 0f, 2f));
            Catapult catapult = Place<Catapult>(catapultPrefab.gameObject, new Vector3(4f, 0f, -4f));
            v1.playerRef = v2.playerRef = catapult.playerRef = player;
            player.units = new List<BaseUnit> { v1, v2, Place<Soldier>(soldierPrefab.gameObject, new Vector3(2f, 0f, 2f)), Place<Knight>(knightPrefab.gameObject, new Vector3(4f, 0f, 2f)), catapult };

            // Creep prefab on the Enemy layer, given to the nest as its spider prefab.
            Creep creep = UnitPrefab<Creep>("Creep", 50f, 4f, "Enemy");
            GameObject nest = Make("SpiderNest", null, new Vector3(0f, 0f, 24f));
            // Turning 180 degrees about y points the nest's forward along minus z, toward the
            // origin.
            nest.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            nest.AddComponent<SpiderNest>().spiderPrefab = creep.gameObject;

            DayNightCycleController clock = Make("DayNightCycle", null, Vector3.zero).AddComponent<DayNightCycleController>();
            // A 60-second day; if each frame steps 1/60 s, that is 3600 frames. The handlers below
            // record the hour at which day and sunset begin.
            clock.dayLengthInSeconds = 60f;
            clock.startHour = 8f;
            clock.OnEnterDay += () => DayEvents.Add("day at " + MathUtils.HourFormat24(clock.CurrHour));
            clock.OnEnterSunset += () => DayEvents.Add("sunset at " + MathUtils.HourFormat24(clock.CurrHour));
            // Two separate AudioSources, one per manager; Sounds reads both.
            GameObject sound = Make("SoundFX", null, Vector3.zero);
            sound.AddComponent<AudioSource>();
            sound.AddComponent<SoundFXManager>();
            GameObject music = Make("Music", null, Vector3.zero);
            music.AddComponent<AudioSource>();
            music.AddComponent<MusicManager>();

            GameObject canvas = UiElement("Canvas", null, Vector2.zero, Vector2.zero);
            ClickableUIManager ui = canvas.AddComponent<ClickableUIManager>();
            // The frame whose active children Print counts as icons.
            GameObject frame = UiElement("ImagesFrame", canvas.transform, new Vector2(10f, 10f), new Vector2(200f, 270f));
            ui.imagesFrame = frame.GetComponent<RectTransform>();
            ui.firstImage = UiElement("FirstImage", frame.transform, new Vector2(0f, 230f), new Vector2(50f, 30f));
            ui.firstImage.AddComponent<RawImage>();
            // Six panels, one per unit type, pikeman and archer included.
            ui.clickableInterfaces = new[]
            {
                Panel<VillagerUI>(canvas.transform, "VillagerPanel", 1120f, new Color(0.9f, 0.8f, 0.2f)),
                Panel<SoldierUI>(canvas.transform, "SoldierPanel", 1120f, new Color(0.8f, 0.1f, 0.1f)),
                Panel<KnightUI>(canvas.transform, "KnightPanel", 1120f, new Color(0.2f, 0.3f, 0.9f)),
                Panel<CatapultUI>(canvas.transform, "CatapultPanel", 1120f, new Color(0.5f, 0.3f, 0.1f)),
                Panel<PikemanUI>(canvas.transform, "PikemanPanel", 1120f, new Color(0.2f, 0.7f, 0.2f)),
                Panel<ArcherUI>(canvas.transform, "ArcherPanel", 1120f, new Color(0.6f, 0.2f, 0.7f)),
            };
            Make("EventSystem", null, Vector3.zero).AddComponent<EventSystem>();
            // The menu is a prefab; MenuSceneLoader holds it in menuUI.
            Make("MenuSceneLoader", null, Vector3.zero).AddComponent<MenuSceneLoader>().menuUI = MenuPrefab();
        }

        /// <summary>
        /// Has no Player, so Print uses PrintSamples. Builds clouds, a wheel, a raymarch object, a
        /// launcher, and a mouse target with a follower.
        /// </summary>
        public static void BuildSamples()
        {
            Ground(100f);
            GameObject camera = Make("Main Camera", null, new Vector3(0f, 12f, -18f));
            camera.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            NoiseOctavesGen clouds = Make("Clouds", null, Vector3.zero).AddComponent<NoiseOctavesGen>();
            clouds.textureResolution = 64;

            GameObject wheel = Make("Wheel", null, new Vector3(-6f, 1f, 0f));
            // Gravity is off for the wheel's rigidbody.
            wheel.AddComponent<Rigidbody>().useGravity = false;
            ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
            controller.acceleration = 40f;
            controller.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();
            controller.motionVectorRenderer.sharedMaterial = NewMaterial("Custom/MotionVectors", Color.white);

            GameObject sky = Make("Sky", null, new Vector3(0f, 40f, 10f));
            GameObject raymarch = Make("Raymarch", null, new Vector3(0f, 5f, 10f));
            raymarch.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Custom/Raymarch", Color.white);
            RaymarchTest test = raymarch.AddComponent<RaymarchTest>();
            // PrintSamples reads _SkyCenter and _Radius back from this material.
            test.skyPos = sky.transform;
            test.radius = 25f;

            GameObject launcher = Make("Launcher", null, new Vector3(6f, 0f, -4f));
            CatapultShoot shoot = launcher.AddComponent<CatapultShoot>();
            shoot.bullet = Stone();
            shoot.bullet.layer = Layer("Ignore Raycast");
            shoot.throwPosition = Make("ThrowPosition", launcher.transform, new Vector3(0f, 2f, 0f)).transform;

            PlaceTargetWithMouse target = Make("Target", null, new Vector3(0f, 1.5f, 4f)).AddComponent<PlaceTargetWithMouse>();
            // The follower is a separate root object with a NavMeshAgent and a TargetFollower;
            // PrintSamples prints its position next to the target's.
            target.setTargetOn = Make("Follower", null, new Vector3(0f, 0f, 6f));
            target.setTargetOn.AddComponent<NavMeshAgent>();
            target.setTargetOn.AddComponent<TargetFollower>();
        }
    }
}
