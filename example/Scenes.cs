// The host's part of the engine: the menu and game scenes, built in code as the scene files would
// hold them. Missing art is a blank placeholder: named clips and materials, unit boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const int Ground = 6, Interactable = 7, Enemy = 8, CollideWithPlayer = 9, Player = 10;

    /// <summary>The menu's buttons, by name, as its canvas wires them.</summary>
    public static readonly Dictionary<string, Action> MenuButtons = new Dictionary<string, Action>();

    /// <summary>The game HUD's prompts, by name.</summary>
    public static readonly Dictionary<string, GameObject> Prompts = new Dictionary<string, GameObject>();

    /// <summary>The project settings and the build list: scene 0 the menu, scene 1 the game.</summary>
    public static void Register()
    {
        Host.DeclareLayer(Ground, "Ground");
        Host.DeclareLayer(Interactable, "Interactable");
        Host.DeclareLayer(Enemy, "Enemy");
        Host.DeclareLayer(CollideWithPlayer, "CollideWithPlayer");
        Host.DeclareLayer(Player, "Player");
        // The zone, chair and door triggers meet the player alone; Voidmites fly through the hull.
        for (int layer = 0; layer < 32; layer++)
            if (layer != Player) Host.IgnoreLayerCollision(CollideWithPlayer, layer);
        Host.IgnoreLayerCollision(Enemy, Ground);
        Host.IgnoreLayerCollision(Enemy, Interactable);
        Host.RegisterScene(0, BuildMenu);
        Host.RegisterScene(1, BuildGame);
    }

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        var all = new List<Type>(types) { typeof(RectTransform) };
        return Obj(name, parent, Vector3.zero, all.ToArray());
    }

    static S_UI_Bar Bar(string name, Transform parent)
    {
        var bar = Ui(name, parent, typeof(S_UI_Bar)).GetComponent<S_UI_Bar>();
        bar.rectTransform = (RectTransform)bar.transform;
        return bar;
    }

    static TMP_Text Text(string name, Transform parent) => Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static AudioSource Audio(GameObject go) => go.AddComponent<AudioSource>();

    static void BuildMenu()
    {
        MenuButtons.Clear();
        var camera = Obj("Main Camera", null, V(0, 2, -10), typeof(Camera));
        camera.tag = "MainCamera";
        var positions = new Transform[3];
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i] = Obj("CameraPosition" + i, null, V(-20 + 20 * i, 5, -25)).transform;
            positions[i].forward = V(0, -5, 25) - positions[i].position;
        }
        var canvas = Ui("Canvas", null);
        foreach (string button in new[] { "Play", "Fensabex_Sketchfab", "Fensabex_YT", "Zenvovo_Github", "Zenvovo_YT" })
            Ui("Button_" + button, canvas.transform, typeof(Image));
        var blackout = Ui("Blackout", canvas.transform, typeof(CanvasGroup));

        var menu = Obj("MainMenu", null, Vector3.zero, typeof(S_MainMenu)).GetComponent<S_MainMenu>();
        menu.blackoutCanvasGroup = blackout.GetComponent<CanvasGroup>();
        menu.cameraPositions = positions;
        menu.cameraTransform = camera.transform;
        MenuButtons["Play"] = menu.PlayGame;
        MenuButtons["Fensabex_Sketchfab"] = menu.Button_Fensabex_Sketchfab;
        MenuButtons["Fensabex_YT"] = menu.Button_Fensabex_YT;
        MenuButtons["Zenvovo_Github"] = menu.Button_Zenvovo_Github;
        MenuButtons["Zenvovo_YT"] = menu.Button_Zenvovo_YT;
    }

    static S_Interactables_BasicLever Lever(string name, Transform parent, Vector3 position)
    {
        var go = Obj(name, parent, position, typeof(BoxCollider), typeof(S_Interactables_BasicLever));
        go.layer = Interactable;
        go.GetComponent<BoxCollider>().size = V(0.3f, 0.6f, 0.3f);
        var lever = go.GetComponent<S_Interactables_BasicLever>();
        lever.rotationLever = Obj("Handle", go.transform, V(0, 0.1f, 0)).transform;
        return lever;
    }

    static S_PlayerShip_Door Door(string name, Transform parent, Vector3 position)
    {
        var go = Obj(name, parent, position, typeof(S_PlayerShip_Door));
        go.transform.localRotation = Quaternion.Euler(0, 90, 0);
        Box(go, V(0, 1.5f, 0), V(3, 3, 1.5f), true);
        go.layer = CollideWithPlayer;
        var door = go.GetComponent<S_PlayerShip_Door>();
        foreach (string part in new[] { "leftDoorPart", "rightDoorPart" })
        {
            var piece = Obj(part == "leftDoorPart" ? "Left" : "Right", go.transform, V(part == "leftDoorPart" ? -0.75f : 0.75f, 1.5f, 0));
            Box(piece, Vector3.zero, V(1.5f, 3, 0.2f));
            Host.Set(door, part, piece.transform);
        }
        var sound = Audio(go);
        sound.clip = new AudioClip("DoorSlide");
        Host.Set(door, "doorSound", sound);
        return door;
    }

    static GameObject Rock(string name, M_MineableResource.MineableType type)
    {
        var go = Obj(name, null, Vector3.zero, typeof(BoxCollider), typeof(M_MineableResource));
        go.layer = Interactable;
        go.GetComponent<M_MineableResource>().myType = type;
        return go;
    }

    static GameObject Debris(string name)
    {
        var go = Obj(name, null, Vector3.zero, typeof(BoxCollider), typeof(M_SpaceDebris));
        go.layer = Interactable;
        return go;
    }

    static GameObject Asteroid()
    {
        return Obj("Asteroid", null, Vector3.zero, typeof(Rigidbody), typeof(BoxCollider), typeof(M_Asteroid));
    }

    static void BuildGame()
    {
        // Created first, so that its Awake sets the instance and finds the controllers before the
        // ship's Awake reads them.
        var control = Obj("GeneralControl", null, Vector3.zero, typeof(S_GeneralControl)).GetComponent<S_GeneralControl>();

        // The flying ship: body, model, centre and cameras. Its Rigidbody is added by S_ShipController.
        var shipObject = Obj("PlayerShip", null, Vector3.zero, typeof(S_ShipController));
        var ship = shipObject.GetComponent<S_ShipController>();
        ship.playerShip = shipObject;
        ship.playerShipModel = Obj("PlayerShipModel", shipObject.transform, Vector3.zero, typeof(MeshRenderer));
        Obj("KeyPosition_PlayerShip_Center", shipObject.transform, V(0, 1.5f, 0));
        ship.shipCameraContainerInsideShip = Obj("ShipCameraInside", shipObject.transform, V(0, 2, 7)).transform;
        ship.shipCameraContainerOutsideShip = Obj("ShipCameraOutside", shipObject.transform, V(0, 8, -25)).transform;
        var shipCamera = Obj("ShipCamera", shipObject.transform, Vector3.zero, typeof(Camera));
        shipCamera.GetComponent<Camera>().enabled = false;
        ship.shipCameraTransform = shipCamera.transform;
        ship.shipStatusData = ScriptableObject.CreateInstance<M_ShipStatusData>();
        // Inspector values: the code's defaults are far too weak to move a body of mass 10000.
        Host.Set(ship, "thrustForce", 200000f);
        Host.Set(ship, "reverseForce", 100000f);
        Host.Set(ship, "strafeForce", 150000f);
        Host.Set(ship, "verticalForce", 150000f);
        Host.Set(ship, "brakingForce", 50000f);

        // The HUD.
        var hud = Ui("HUD", null);
        var alive = Ui("AliveHUD", hud.transform, typeof(CanvasGroup), typeof(S_UIPlayer_DisplayCanvasGroupAliveStatus));
        var dead = Ui("DeadHUD", hud.transform, typeof(CanvasGroup), typeof(S_UIPlayer_DisplayCanvasGroupAliveStatus));
        dead.GetComponent<S_UIPlayer_DisplayCanvasGroupAliveStatus>().displayWhenAlive = false;
        var toolBar = Ui("ToolBar", alive.transform, typeof(S_Player_UI_WeaponSystem)).GetComponent<S_Player_UI_WeaponSystem>();
        toolBar.selectionImageOfTools = new[] { "Bat", "Drill", "Welder" }
            .Select(n => Ui("Selected" + n, toolBar.transform, typeof(Image)).GetComponent<Image>()).ToArray();
        Prompts.Clear();
        GameObject Prompt(string name) => Prompts[name] = Ui("Prompt_" + name, alive.transform);
        control.indicator_CanChangeToShip = Prompt("TakeControl");
        control.indicator_CanChangeToPlayer = Prompt("LeaveSeat");
        var blackout = Ui("Blackout", hud.transform, typeof(CanvasGroup));
        control.blackoutCanvasGroup = blackout.GetComponent<CanvasGroup>();

        // The player's body, its camera and its tools.
        var body = Obj("PlayerBody", shipObject.transform, V(0, 0, -4), typeof(Rigidbody), typeof(CapsuleCollider),
            typeof(BRIDAVAN_FirstPersonControllerRigidbody), typeof(BRIDAVAN_FirstPersonControllerRigidbodyInSpace));
        body.tag = "Player";
        body.layer = Player;
        var capsule = body.GetComponent<CapsuleCollider>();
        capsule.radius = 0.15f;
        capsule.height = 1.4f;
        capsule.center = V(0, 0.7f, 0);
        var camera = Obj("PlayerCamera", body.transform, V(0, 1.4f, 0), typeof(Camera), typeof(S_PlayerInteractor));
        camera.tag = "MainCamera";
        var walking = body.GetComponent<BRIDAVAN_FirstPersonControllerRigidbody>();
        walking.playerCamera = camera.transform;
        Host.Set(walking, "groundMask", (LayerMask)(1 << Ground));
        Host.Set(walking, "groundCheck", Obj("GroundCheck", body.transform, Vector3.zero).transform);
        body.GetComponent<BRIDAVAN_FirstPersonControllerRigidbodyInSpace>().enabled = false;

        var interactor = camera.GetComponent<S_PlayerInteractor>();
        interactor.indicator_CanInteract = Prompt("CanInteract");
        interactor.indicator_CantInteract = Prompt("CantInteract");
        interactor.indicator_CanCollect = Prompt("CanCollect");
        interactor.indicator_PressLeftMouseToMine = Prompt("PressLeftMouseToMine");
        interactor.indicator_NeedDrill = Prompt("NeedDrill");
        interactor.indicator_PressFToGiveResourceOil = Prompt("PressFToGiveOil");
        interactor.indicator_PressFToGiveResourceEnergy = Prompt("PressFToGiveEnergy");
        interactor.indicator_DontHaveOil = Prompt("DontHaveOil");
        interactor.indicator_DontHaveEnergy = Prompt("DontHaveEnergy");
        interactor.mininingBar = Bar("MiningBar", alive.transform);
        interactor.interactionLayers = 1 << Interactable;

        var playerObject = Obj("Player", null, Vector3.zero, typeof(S_Player), typeof(S_Player_WeaponSystem), typeof(S_Player_HealthSystem));
        var player = playerObject.GetComponent<S_Player>();
        player.weaponSystem = playerObject.GetComponent<S_Player_WeaponSystem>();
        player.healthSystem = playerObject.GetComponent<S_Player_HealthSystem>();
        player.text_Oil = Text("OilText", alive.transform);
        player.text_Energy = Text("EnergyText", alive.transform);
        player.text_Debris = Text("DebrisText", alive.transform);
        player.voidoliteBar = Bar("VoidoliteBar", alive.transform);
        player.healthSystem.healthBar = Bar("HealthBar", alive.transform);
        player.healthSystem.staminaBar = Bar("StaminaBar", alive.transform);

        var weapons = player.weaponSystem;
        var tools = Obj("Tools", camera.transform, V(0.3f, -0.3f, 0.5f), typeof(Animator));
        weapons.weaponAnimator = tools.GetComponent<Animator>();
        weapons.animatorObjects = new[] { "Bat", "Drill", "Welder" }.Select(n => Obj(n, tools.transform, Vector3.zero, typeof(Animator))).ToArray();
        weapons.drillAnimator = weapons.animatorObjects[1].GetComponent<Animator>();
        weapons.weldingMachineAnimator = weapons.animatorObjects[2].GetComponent<Animator>();
        weapons.drillRotationalPart = Obj("DrillBit", weapons.animatorObjects[1].transform, V(0, 0, 0.3f)).transform;
        weapons.myAudioSource = Audio(playerObject);
        weapons.attackSound = new AudioClip("BatSwing");
        weapons.clip_ChangeTool = new AudioClip("ChangeTool");
        weapons.affectAttackLayermask = 1 << Enemy;

        // The ship's interior, which follows the flying ship, with its modules.
        var interior = Obj("ShipInterior", null, Vector3.zero, typeof(S_PlayerShip));
        var ps = interior.GetComponent<S_PlayerShip>();
        Transform t = interior.transform;
        Box(Obj("Floor", t, Vector3.zero), V(0, -0.5f, 0), V(22, 1, 18)).gameObject.layer = Ground;
        Box(Obj("Ceiling", t, Vector3.zero), V(0, 3.5f, 0), V(22, 1, 18)).gameObject.layer = Ground;

        // The levers first: their Start sets their initial state before the modules' Start sets it
        // to the module's.
        var generatorLever = Lever("GeneratorLever", t, V(0, 1.4f, -5.2f));
        var detectorLever = Lever("DetectorLever", t, V(-1.5f, 1.4f, -5.2f));
        var thrustersLever = Lever("ThrustersLever", t, V(-3, 1.4f, -5.2f));
        var airlockShipLever = Lever("AirlockShipLever", t, V(4.5f, 1.4f, -5.2f));
        var airlockChamberLever = Lever("AirlockChamberLever", t, V(8, 1.4f, -5.2f));

        var generator = Obj("ElectricGenerator", t, V(0, 0, -7), typeof(S_PlayerShip_Modules_ElectricGenerator)).GetComponent<S_PlayerShip_Modules_ElectricGenerator>();
        generator.electricGeneratorLever = generatorLever;
        generator.myAudioSource = Audio(generator.gameObject);
        generator.clip_ElectricityOn = new AudioClip("ElectricityOn");
        generator.clip_ElectricityOff = new AudioClip("ElectricityOff");
        generator.materialsWithEmission = new[] { new Material("HullLights"), new Material("Panels") };
        generator.meshRendererWithEmission = new[] { Obj("LightPanel", generator.transform, V(0, 3, 0), typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
        generator.lights = new[] { Obj("Light0", t, V(-3, 2.9f, 0)), Obj("Light1", t, V(3, 2.9f, 0)) };
        generator.screenCanvas = Ui("GeneratorScreen", generator.transform);
        generator.statusBar = Bar("GeneratorBar", generator.screenCanvas.transform);
        Ui("GeneratorScreenText", generator.screenCanvas.transform, typeof(TextMeshProUGUI), typeof(S_UIUtils_RandomTextGenerator));
        ps.electricGenerator = generator;

        var detector = Obj("Detector", t, V(-1.5f, 0, -7), typeof(S_PlayerShip_Modules_Detector)).GetComponent<S_PlayerShip_Modules_Detector>();
        detector.moduleLever = detectorLever;
        detector.dishAntenna = Obj("DishAntenna", detector.transform, V(0, 3.5f, 0)).transform;
        detector.screenCanvas = Ui("DetectorScreen", detector.transform);
        detector.canvasEnemyDetection = Ui("EnemyDetection", detector.transform);
        detector.canvasResourcesDetection = Ui("ResourcesDetection", detector.transform);
        detector.statusBar = Bar("DetectorBar", detector.screenCanvas.transform);
        ps.detector = detector;

        var thrusters = Obj("Thrusters", t, V(-3, 0, -7), typeof(S_PlayerShip_Modules_Thrusters)).GetComponent<S_PlayerShip_Modules_Thrusters>();
        thrusters.thrusterLever = thrustersLever;
        thrusters.myAudioSource = Audio(thrusters.gameObject);
        thrusters.clip_ThrusterOn = new AudioClip("ThrusterOn");
        thrusters.clip_ThrusterOff = new AudioClip("ThrusterOff");
        thrusters.materialsWithEmission = new[] { new Material("ThrusterGlow") };
        thrusters.meshRendererWithEmission = new MeshRenderer[0];
        thrusters.pointLight = Obj("ThrusterLight", thrusters.transform, V(0, 1, -2));
        thrusters.thrusterParticles_ON = Obj("ParticlesOn", thrusters.transform, V(0, 1, -2));
        thrusters.thrusterParticles_OFF = Obj("ParticlesOff", thrusters.transform, V(0, 1, -2));
        thrusters.screenCanvas = Ui("ThrustersScreen", thrusters.transform);
        thrusters.statusBar = Bar("ThrustersBar", thrusters.screenCanvas.transform);
        ps.thrusters = thrusters;

        var chamber = Obj("VoidChamber", t, V(8, 0, -5.2f), typeof(S_PlayerShip_Modules_VoidChamber)).GetComponent<S_PlayerShip_Modules_VoidChamber>();
        chamber.leverInsideTheShip = airlockShipLever;
        chamber.leverInsideTheChamber = airlockChamberLever;
        chamber.doorInside = Door("InnerDoor", t, V(6, 0, -5.2f));
        chamber.doorOutside = Door("OuterDoor", t, V(10, 0, -5.2f));
        chamber.myAudioSource = Audio(chamber.gameObject);
        chamber.audioClip_Alarm = new AudioClip("Alarm");
        chamber.audioClip_Decompressing = new AudioClip("Decompressing");
        ps.voidChamber = chamber;

        ps.oilStation = Obj("OilStation", t, V(1.5f, 0, -7), typeof(S_PlayerShip_Modules_OilStation)).GetComponent<S_PlayerShip_Modules_OilStation>();
        ps.rechargeStation = Obj("RechargeStation", t, V(0, 0, -7), typeof(S_PlayerShip_Modules_RechargeStation)).GetComponent<S_PlayerShip_Modules_RechargeStation>();
        ps.rechargeStation.respawnOriginTransform = Obj("RespawnOrigin", t, V(0, 0, -4)).transform;
        ps.rechargeStation.respawnOriginTransform.localRotation = Quaternion.Euler(0, 180, 0);
        ps.mainframe = Obj("Mainframe", t, V(-5, 0, 0), typeof(S_PlayerShip_Modules_Mainframe)).GetComponent<S_PlayerShip_Modules_Mainframe>();

        ps.weakPointTargets = new List<Transform>();
        foreach (var (type, position) in new[] { (S_PlayerShipWeakPoint.WeakPointType.Detector, V(-6.5f, 1.5f, 0)),
            (S_PlayerShipWeakPoint.WeakPointType.Generator, V(0, 1.5f, -8.5f)), (S_PlayerShipWeakPoint.WeakPointType.Thruster, V(0, 1.5f, 8.5f)) })
        {
            var weakPoint = Obj("WeakPoint_" + type, t, position, typeof(BoxCollider), typeof(S_PlayerShipWeakPoint));
            weakPoint.tag = "WeakPoint";
            weakPoint.GetComponent<S_PlayerShipWeakPoint>().myWeakPointType = type;
            ps.weakPointTargets.Add(weakPoint.transform);
        }

        var oilDeposit = Obj("OilDeposit", t, V(1.5f, 1.4f, -5.2f), typeof(S_Interactables_ResourceDeposit));
        Box(oilDeposit, Vector3.zero, V(0.6f, 0.6f, 0.3f)).gameObject.layer = Interactable;
        var energyDeposit = Obj("EnergyDeposit", t, V(3, 1.4f, -5.2f), typeof(S_Interactables_ResourceDeposit));
        Box(energyDeposit, Vector3.zero, V(0.6f, 0.6f, 0.3f)).gameObject.layer = Interactable;
        energyDeposit.GetComponent<S_Interactables_ResourceDeposit>().myType = S_Interactables_ResourceDeposit.ResourceType.Energy;

        Box(Obj("CaptainChair", t, V(0, 0, 6.5f), typeof(S_Controllers_CaptainChair)), V(0, 1, 0), V(2, 2, 2), true).gameObject.layer = CollideWithPlayer;
        foreach (var (type, position, size) in new[] { (S_PlayerShip_ColliderDetector.ColliderType.InsideShip, V(0, 1.5f, -1), V(12, 3, 14)),
            (S_PlayerShip_ColliderDetector.ColliderType.Cockpit, V(0, 1.5f, 7), V(12, 3, 2)),
            (S_PlayerShip_ColliderDetector.ColliderType.VoidChamber, V(8, 1.5f, -5.2f), V(4, 3, 3)) })
        {
            var zone = Obj("Zone_" + type, t, position, typeof(MeshCollider), typeof(S_PlayerShip_ColliderDetector));
            zone.transform.localScale = size;
            zone.GetComponent<S_PlayerShip_ColliderDetector>().myType = type;
        }

        var sfx = Obj("SFX", null, Vector3.zero, typeof(S_SFX)).GetComponent<S_SFX>();
        sfx.generalAudioSource3D = Audio(Obj("Audio3D", sfx.transform, Vector3.zero));
        sfx.clip_leverPulled = new AudioClip("LeverPulled");
        sfx.clip_bonkSound = new AudioClip("Bonk");

        // Rocks and debris placed by hand just outside the airlock, in reach of a player floating
        // in the chamber (see README).
        void Place(GameObject go, Vector3 position)
        {
            go.transform.position = position;
            go.transform.localScale = Vector3.one * 0.6f;
        }
        Place(Rock("OilRock", M_MineableResource.MineableType.Oil), V(9.7f, 1.4f, -4));
        Place(Rock("EnergyRock", M_MineableResource.MineableType.Energy), V(9.7f, 2.6f, -4));
        Place(Rock("VoidoliteRock", M_MineableResource.MineableType.Voidolite), V(9.7f, 1.4f, -2.8f));
        Place(Debris("Debris"), V(9.6f, 1.4f, -4.8f));

        // The environment and its prefabs.
        var environment = Obj("Environment", null, Vector3.zero, typeof(S_EnvironmentGenerator)).GetComponent<S_EnvironmentGenerator>();
        environment.environmentContainer = Obj("EnvironmentElements", environment.transform, Vector3.zero).transform;
        GameObject asteroid = Host.Prefab(Asteroid());
        SpawnParameters Set(int amount, float minScale, float maxScale, GameObject prefab) =>
            new SpawnParameters { spawnAmount = amount, minScale = minScale, maxScale = maxScale, prefabs = new[] { prefab } };
        environment.spawnParameters_BigAsteroids = Set(4, 4, 8, asteroid);
        environment.spawnParameters_defaultAsteroids = Set(12, 0.5f, 3, asteroid);
        environment.spawnParameters_energyAsteroids = Set(6, 0.5f, 1.5f, Host.Prefab(Rock("EnergyAsteroid", M_MineableResource.MineableType.Energy)));
        environment.spawnParameters_oilAsteroids = Set(6, 0.5f, 1.5f, Host.Prefab(Rock("OilAsteroid", M_MineableResource.MineableType.Oil)));
        environment.spawnParameters_spaceDebrisAsteroids = Set(6, 0.5f, 1.5f, Host.Prefab(Debris("SpaceDebris")));
        environment.spawnParameters_voidoliteAsteroids = Set(4, 0.5f, 1.5f, Host.Prefab(Rock("VoidoliteAsteroid", M_MineableResource.MineableType.Voidolite)));

        // The Voidmite prefab and its spawner.
        var voidmite = Host.Prefab(Obj("Voidmite", null, Vector3.zero, typeof(Rigidbody), typeof(BoxCollider), typeof(M_Voidmite)));
        voidmite.layer = Enemy;
        voidmite.GetComponent<Rigidbody>().useGravity = false;
        var mite = voidmite.GetComponent<M_Voidmite>();
        mite.healthBar = Bar("VoidmiteHealthBar", voidmite.transform);
        mite.audioSource = Audio(voidmite);
        mite.clip_Attack = new AudioClip("VoidmiteAttack");
        mite.clip_Dead = new AudioClip("VoidmiteDead");
        mite.clip_ReceiveDamage = new AudioClip("VoidmiteHurt");
        Host.Set(mite, "skullModel", Obj("Skull", voidmite.transform, Vector3.zero).transform);
        Host.Set(Obj("EnemySpawner", null, Vector3.zero, typeof(S_EnemySpawner)).GetComponent<S_EnemySpawner>(), "enemyPrefab", voidmite);

        control.shipCamera = shipCamera.GetComponent<Camera>();
        control.player = player;
        control.sfx = sfx;
        control.voidChamber = chamber;
        control.audioListenerTransform = Obj("AudioListener", null, Vector3.zero).transform;
    }
}
