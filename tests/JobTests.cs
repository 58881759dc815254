/*
 * Plays each game feature end to end and checks the outcome on the live objects. The first two
 * tests reset the host, register the scenes and load one by index; the others start through
 * Play.Game. Each test then advances the simulation with Host frames, timed runs and scripted
 * steps passed to Do, such as "hold W 1" or "press F". It checks control modes, UI, sounds and
 * transforms through the shared Control, Ship, Player and Body accessors. Every assertion depends
 * on the waits placed before it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>One test a job of JOBS.md, played from the start's scenes.</summary>
public class JobTests
{
    /// <summary>
    /// Scene index 0 holds the main menu: after one frame exactly one S_MainMenu exists, and Single
    /// would throw if there were none or two.
    /// </summary>
    [Fact]
    public void MainMenuCyclesTheViewsOpensTheCreditsAndPlayLoadsTheGame()
    {
        Host.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
        var menu = Host.All<S_MainMenu>().Single();
        // One frame after the menu is found, the blackout is still above 0.99; by 2.1 seconds it
        // has faded to 0. The fade-in therefore ends inside that window.
        Host.Frame();
        Assert.True(menu.blackoutCanvasGroup.alpha > 0.99f);
        Host.Run(2.1f);
        Assert.Equal(0f, menu.blackoutCanvasGroup.alpha);
        // The menu camera is at view 0 at 2.1 s, at view 1 at 8.4 s (2.1 + 6.3) and back at view 0
        // at 24.4 s (8.4 + 16). So it cycles through the views and wraps around to the first one.
        Near(menu.cameraPositions[0].position, menu.cameraTransform.position);
        Host.Run(6.3f);
        Near(menu.cameraPositions[1].position, menu.cameraTransform.position);
        Host.Run(16f);
        Near(menu.cameraPositions[0].position, menu.cameraTransform.position);
        Host.Run(2f);

        // The four credit buttons must record four different URLs. Two buttons sharing a link
        // would drop the distinct count below 4.
        Do("click Fensabex_Sketchfab", "click Fensabex_YT", "click Zenvovo_Github", "click Zenvovo_YT");
        Assert.Equal(4, Application.openedURLs.Distinct().Count());

        // 0.3 s after Play, the blackout is between 0.4 and 0.55, so the fade-out is about half
        // done. 0.5 s later the game controller exists and no menu remains, so the scene has been
        // swapped.
        Do("click Play", "wait 0.3");
        Assert.InRange(menu.blackoutCanvasGroup.alpha, 0.4f, 0.55f);
        Do("wait 0.5");
        Assert.NotNull(S_GeneralControl.instance);
        Assert.Empty(Host.All<S_MainMenu>());
    }

    [Fact]
    public void GameStartsWithTheNewGameStateAtTheRechargeStation()
    {
        Host.Reset();
        Scenes.Register();
        // Scene index 1 is the game scene. Two frames after loading, the blackout is still 0.9 or
        // more, and it clears within the next 0.6 s.
        SceneManager.LoadScene(1);
        Host.Frame();
        Host.Frame();
        Assert.InRange(Control.blackoutCanvasGroup.alpha, 0.9f, 1f);
        Assert.NotNull(Control.s_ShipController);
        Assert.NotNull(Control.s_FirstPersonControllerInSpace);
        // These are the new-game module states: the generator is on at 50 health, and the detector
        // and thrusters are off at 20 health each.
        Assert.True(Ship.electricGenerator.moduleEnabled && Ship.electricGenerator.systemHealth == 50);
        Assert.True(!Ship.detector.moduleEnabled && Ship.detector.systemHealth == 20);
        Assert.True(!Ship.thrusters.moduleEnabled && Ship.thrusters.systemHealth == 20);
        // The player spawns at the recharge station's respawn origin, with full health and stamina
        // and an oil counter that reads "0".
        Near(Ship.rechargeStation.respawnOriginTransform.position, Body.position);
        Assert.Equal(100f, Player.healthSystem.currentHealth);
        Assert.Equal(100f, Player.healthSystem.currentStamina);
        Assert.Equal("0", Player.text_Oil.text);
        Host.Run(0.6f);
        Assert.Equal(0f, Control.blackoutCanvasGroup.alpha);
    }

    [Fact]
    public void EnvironmentSpawnsEachSetInTheBoxAndClearsTheShipsSurroundings()
    {
        Play.Game();
        var env = Control.s_AsteroidsGenerator;
        // These are the six spawn sets the generator owns. Each one is checked with the same
        // rules.
        var sets = new[] { env.spawnParameters_BigAsteroids, env.spawnParameters_defaultAsteroids, env.spawnParameters_energyAsteroids,
            env.spawnParameters_oilAsteroids, env.spawnParameters_spaceDebrisAsteroids, env.spawnParameters_voidoliteAsteroids };
        int removed = 0;
        foreach (var set in sets)
        {
            // The list length still equals spawnAmount when some asteroids have been cleared. This
            // shows that removed entries stay in the list as null rather than being taken out.
            Assert.Equal(set.spawnAmount, set.spawnedElements.Count);
            foreach (GameObject e in set.spawnedElements)
            {
                // Null entries are the asteroids cleared from around the ship. The check after the
                // loop requires at least one, so the clearing step really ran.
                if (e == null) { removed++; continue; }
                Vector3 p = e.transform.position;
                // Each surviving asteroid lies at least maxDistanceToShip from the origin and
                // inside the cube from -50 to 50 on every axis. With a distance of 10, for
                // example, one at (3, 4, 0) has magnitude 5 and would fail.
                Assert.True(p.magnitude >= set.maxDistanceToShip);
                Assert.True(Mathf.Abs(p.x) <= 50 && Mathf.Abs(p.y) <= 50 && Mathf.Abs(p.z) <= 50);
                Assert.InRange(e.transform.localScale.x, set.minScale, set.maxScale);
                // Every clone is named after prefabs[0], so each set spawns from its first prefab
                // only.
                Assert.Equal(set.prefabs[0].name + "(Clone)", e.name);
            }
        }
        Assert.True(removed > 0);

        // The first surviving default asteroid must both move and rotate during one second of
        // play.
        var asteroid = env.spawnParameters_defaultAsteroids.spawnedElements.First(e => e != null).transform;
        Vector3 position = asteroid.position;
        Quaternion rotation = asteroid.rotation;
        Host.Run(1f);
        Assert.NotEqual(position, asteroid.position);
        Assert.NotEqual(rotation.eulerAngles, asteroid.rotation.eulerAngles);

        // Generating the oil set again leaves its list at exactly spawnAmount. The call therefore
        // replaces the earlier elements instead of appending to them.
        env.GenerateElements(env.spawnParameters_oilAsteroids);
        Assert.Equal(env.spawnParameters_oilAsteroids.spawnAmount, env.spawnParameters_oilAsteroids.spawnedElements.Count);
    }

    [Fact]
    public void WalkingRunningJumpingLookingAndFallingOut()
    {
        Play.Game();
        // The body now faces along +z, so the walking distances below are read off z alone.
        Do("mouse 90 0");
        float z = Body.position.z;
        Do("hold W 1");
        // One second of walking covers 4 to 5 units and keeps the feet at height 0. Half a second
        // of sprinting covers the same distance, so sprinting is roughly twice as fast.
        Assert.InRange(Body.position.z - z, 4f, 5f);
        Assert.InRange(Body.position.y, -0.01f, 0.01f);
        z = Body.position.z;
        Do("hold W+LeftShift 0.5");
        Assert.InRange(Body.position.z - z, 4f, 5f);

        Do("press Space");
        float peak = 0;
        // The comma expression advances one host frame after each sample, so 60 frames of jump
        // height are recorded. The peak must land between 0.2 and 1.
        for (int i = 0; i < 60; i++, Host.Frame()) peak = Mathf.Max(peak, Body.position.y);
        Assert.InRange(peak, 0.2f, 1f);
        Do("wait 3");
        Assert.InRange(Body.position.y, -0.01f, 0.01f);

        // A local euler x of 280 is a pitch of -80 degrees, meaning the camera tilts up 80
        // degrees. The precision of 1 compares the values rounded to one decimal.
        Do("mouse 0 100");
        Assert.Equal(280f, Control.s_firstPersonController.playerCamera.localEulerAngles.x, 1);

        // The player looks back down 40 degrees and strafes right for 4 s through the airlock. The
        // end state must be the outside mode, with the chamber open to space and the space
        // controller swapped in for the walking one.
        Do("mouse 0 -40", "hold D 4", "wait 0.5");
        Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_OutsideShip, Control.currentControlMode);
        Assert.Equal(S_PlayerShip_Modules_VoidChamber.ChamberState.OpenToTheOutside, Ship.voidChamber.currentState);
        Assert.True(Control.s_FirstPersonControllerInSpace.enabled && !Control.s_firstPersonController.enabled);
    }

    [Fact]
    public void CaptainsChairHandsControlToTheShipAndBack()
    {
        Play.Game();
        WalkToTheChair();
        // Standing at the chair shows the TakeControl prompt. The 1.5 s after F covers the
        // hand-over to the ship camera.
        Assert.True(Prompt("TakeControl"));
        Do("press F", "wait 1.5");
        Assert.Equal(S_GeneralControl.CurrentControlMode.Ship, Control.currentControlMode);
        Assert.True(Control.shipCamera.enabled);
        Assert.False(Control.s_firstPersonController.playerCamera.gameObject.activeInHierarchy);
        Assert.True(Prompt("LeaveSeat"));

        // The ship starts near the origin. One second of W must carry it past z = 2, and one
        // second of D past x = 1.
        Transform ship = Control.s_ShipController.playerShip.transform;
        Do("hold W 1");
        Assert.True(ship.position.z > 2f);
        Do("hold D 1");
        Assert.True(ship.position.x > 1f);
        Do("wait 0.1");
        // The controller's ship and the Ship accessor must be the same object, so their positions
        // agree.
        Near(ship.position, Ship.transform.position);
        Do("mouse 500 0");
        // A 500-unit mouse sweep still leaves an angular speed of no more than 3, plus a small
        // tolerance, so turning is capped.
        Assert.True(Control.s_ShipController.GetComponent<Rigidbody>().angularVelocity.magnitude <= 3.001f);
        // The middle mouse button moves the ship camera into the outside container.
        Do("press middle");
        Assert.Same(Control.s_ShipController.shipCameraContainerOutsideShip, Control.shipCamera.transform.parent);

        // Leaving the seat zeroes the ship's velocity and moves the camera back inside.
        Do("press F", "wait 1.5");
        Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_InsideShip, Control.currentControlMode);
        Assert.Equal(Vector3.zero, Control.s_ShipController.GetVelocity());
        Assert.Same(Control.s_ShipController.shipCameraContainerInsideShip, Control.shipCamera.transform.parent);
        Assert.True(Control.s_firstPersonController.playerCamera.gameObject.activeInHierarchy);
        // The body's offset from the ship, projected on the ship's up axis, rounds to 0 at two
        // decimals. The player is put back at the ship's own floor height.
        Assert.Equal(0f, Vector3.Dot(Body.position - ship.position, ship.up), 2);
    }

    [Fact]
    public void LeverShowsItsPromptFlipsWithFPlaysItsSoundAndTurnsHalfATurn()
    {
        Play.Game();
        // The generator lever starts in the true state, so one F flips it to false.
        var lever = Ship.electricGenerator.electricGeneratorLever;
        Do("wait 1");
        Vector3 handle = lever.rotationLever.forward;
        Assert.True(Prompt("CanInteract"));
        Do("press F");
        Assert.False(lever.leverCurrentState);
        // The lever reuses the shared 3D effects source, which has to be moved to the lever's
        // position for the sound to come from there.
        Assert.Equal("LeverPulled", LastSound(Control.sfx.generalAudioSource3D));
        Near(lever.transform.position, Control.sfx.generalAudioSource3D.transform.position);
        Do("wait 2");
        // Two seconds after the flip, the handle's forward vector has reversed, which is a half
        // turn.
        Near(-handle, lever.rotationLever.forward);

        var detectorHandle = Ship.detector.moduleLever.rotationLever;
        Vector3 before = detectorHandle.forward;
        // L flips the detector lever without facing it. Its handle also turns half a turn and its
        // state becomes true.
        Do("press L", "wait 2");
        Near(-before, detectorHandle.forward);
        Assert.True(Ship.detector.moduleLever.leverCurrentState);
    }

    [Fact]
    public void GeneratorLeverAndVSwitchThePower()
    {
        Play.Game();
        var generator = Ship.electricGenerator;
        // Nothing has played on the generator's source yet, so the "ElectricityOff" read below
        // comes from this press alone.
        Assert.Empty(generator.myAudioSource.played);
        Do("press F", "wait 0.1");
        Assert.False(generator.HasElectricity());
        Assert.All(generator.lights, l => Assert.False(l.activeSelf));
        // Cutting power turns the lights off, sets the first emissive material's emission to black
        // and hides the screen. V reverses each of these, and the second material reads white.
        Assert.Equal(Color.black, generator.materialsWithEmission[0].colors["_EmissionColor"]);
        Assert.Equal("ElectricityOff", LastSound(generator.myAudioSource));
        Assert.False(generator.screenCanvas.activeSelf);

        Do("press V", "wait 0.1");
        Assert.True(generator.HasElectricity());
        Assert.All(generator.lights, l => Assert.True(l.activeSelf));
        Assert.Equal(Color.white, generator.materialsWithEmission[1].colors["_EmissionColor"]);
        Assert.Equal("ElectricityOn", LastSound(generator.myAudioSource));
        Assert.True(generator.screenCanvas.activeSelf);

        // 60 damage is more than the generator's starting 50 health, so power goes out and the
        // screen hides again.
        generator.DealDamage(60);
        Do("wait 0.1");
        Assert.False(generator.HasElectricity());
        Assert.False(generator.screenCanvas.activeSelf);
    }

    [Fact]
    public void DetectorAndThrustersLeversSwitchTheirModules()
    {
        Play.Game();
        var detector = Ship.detector;
        // Stepping right for 0.34 s reaches the detector lever. Turning it on shows all three
        // detector canvases and sets the dish antenna turning.
        Do("hold D 0.34", "press F", "wait 0.1");
        Assert.True(detector.moduleEnabled);
        Assert.True(detector.screenCanvas.activeSelf && detector.canvasEnemyDetection.activeSelf && detector.canvasResourcesDetection.activeSelf);
        Quaternion antenna = detector.dishAntenna.rotation;
        Do("wait 1");
        Assert.NotEqual(antenna.eulerAngles, detector.dishAntenna.rotation.eulerAngles);
        // V turns the detector off again and hides its screen.
        Do("press V", "wait 0.1");
        Assert.False(detector.screenCanvas.activeSelf);
        Do("press V");

        var thrusters = Ship.thrusters;
        // Another 0.34 s to the right reaches the thrusters lever. Turning it on shows the ON
        // particles, hides the OFF particles and makes ThrustersAreOn report true.
        Do("hold D 0.34", "press F", "wait 0.1");
        Assert.True(thrusters.moduleEnabled);
        Assert.True(thrusters.thrusterParticles_ON.activeSelf && !thrusters.thrusterParticles_OFF.activeSelf);
        Assert.True(thrusters.ThrustersAreOn());
        Do("press V");
        Assert.False(thrusters.ThrustersAreOn());
    }

    [Fact]
    public void AirlockTakesThePlayerOutAndBackIn()
    {
        Play.Game();
        var chamber = Ship.voidChamber;
        // Entering the chamber opens it to the ship side and sets the player's zone to
        // InVoidChamberOrOutside.
        WalkIntoTheChamber();
        Assert.Equal(S_PlayerShip_Modules_VoidChamber.ChamberState.OpenToTheShip, chamber.currentState);
        Assert.Equal(S_GeneralControl.PlayerCurrentZone.InVoidChamberOrOutside, Control.currentPlayerZone);

        Do("press F");
        // F inside the chamber starts the cycle with an alarm. By 3 s the player is outside and
        // the inner door reads closed.
        Assert.Equal("Alarm", LastSound(chamber.myAudioSource));
        Do("wait 3");
        Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_OutsideShip, Control.currentControlMode);
        Assert.True(Control.s_FirstPersonControllerInSpace.enabled);
        // Slide offsets are read as the door's second child local x minus 0.75: 0 means closed and
        // 2 means open. Two seconds later the outer door is open.
        Assert.Equal(0f, chamber.doorInside.transform.GetChild(1).localPosition.x - 0.75f, 2);
        Do("wait 2");
        Assert.Equal(2f, chamber.doorOutside.transform.GetChild(1).localPosition.x - 0.75f, 2);

        // Pressing F again for the return trip gives the walking controller back at floor height
        // 0. The outer door ends closed, the inner door open, and the ship-side lever in the true
        // state.
        Do("press F", "wait 5");
        Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_InsideShip, Control.currentControlMode);
        Assert.True(Control.s_firstPersonController.enabled && !Control.s_FirstPersonControllerInSpace.enabled);
        Assert.Equal(0f, Body.position.y, 1);
        Assert.Equal(0f, chamber.doorOutside.transform.GetChild(1).localPosition.x - 0.75f, 2);
        Assert.Equal(2f, chamber.doorInside.transform.GetChild(1).localPosition.x - 0.75f, 2);
        Assert.True(chamber.leverInsideTheShip.leverCurrentState);

        // Walking away and back moves the inner door: after these steps it reads open, and after
        // the next walk it reads closed again.
        Do("hold D 1", "hold A 0.6", "wait 3.6");
        Assert.Equal(2f, chamber.doorInside.transform.GetChild(1).localPosition.x - 0.75f, 2);
        Do("hold D 1", "wait 3.6");
        Assert.Equal(0f, chamber.doorInside.transform.GetChild(1).localPosition.x - 0.75f, 2);
    }

    [Fact]
    public void FloatingOutsideThrustsRollsTurnsAndIsDamped()
    {
        Play.Game();
        // These steps take the player out through the airlock. After the waits the floating body
        // is at rest, below 0.01 in speed.
        Do("mouse 90 0", "hold W 1", "hold D 4", "wait 2");
        Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_OutsideShip, Control.currentControlMode);
        var rb = Body.GetComponent<Rigidbody>();
        Assert.True(rb.linearVelocity.magnitude < 0.01f);

        Vector3 start = Body.position, forward = Body.forward;
        Do("hold W 2");
        // Two seconds of W move the body more than 0.03 along its earlier facing. Two seconds
        // without input then bring its speed below 0.001, so motion is damped.
        Assert.True(Vector3.Dot(Body.position - start, forward) > 0.03f);
        Do("wait 2");
        Assert.True(rb.linearVelocity.magnitude < 0.001f);
        start = Body.position;
        Vector3 up = Body.up;
        Do("hold Space 2");
        // Holding Space moves the body along its own up axis, not along world up.
        Assert.True(Vector3.Dot(Body.position - start, up) > 0.03f);

        Do("hold Q 0.2");
        // Q gives the body an angular velocity of more than 0.5 around its forward axis, which is
        // a roll.
        Assert.True(Vector3.Dot(rb.angularVelocity, Body.forward) > 0.5f);
        forward = Body.forward;
        Do("mouse 20 0");
        Assert.NotEqual(forward, Body.forward);
    }

    [Fact]
    public void ToolsAreChosenUsedAndLockedWhilePiloting()
    {
        Play.Game();
        var weapons = Player.weaponSystem;
        var images = Object.FindAnyObjectByType<S_Player_UI_WeaponSystem>().selectionImageOfTools;
        // Number keys count from 1 and tool indices from 0, so key 2 selects index 1. Only that
        // tool's selection image and animator object are shown.
        Do("press 2");
        Assert.Equal(1, weapons.currentWeaponToolIndex);
        Assert.True(images[1].enabled && !images[0].enabled && !images[2].enabled);
        Assert.Equal("ChangeTool", LastSound(weapons.myAudioSource));
        Assert.True(weapons.animatorObjects[1].activeSelf && !weapons.animatorObjects[0].activeSelf);
        // Scrolling once moves the selection from index 1 to index 2.
        Do("scroll 1");
        Assert.Equal(2, weapons.currentWeaponToolIndex);

        // With tool 2 selected, holding the left button sets the welder animator's Using flag.
        // After switching back, the drill sets its own flag and turns its bit.
        Do("hold left 0.2");
        Assert.True(weapons.weldingMachineAnimator.GetBool("Using"));
        Do("press 2");
        Quaternion bit = weapons.drillRotationalPart.localRotation;
        Do("hold left 0.2");
        Assert.True(weapons.drillAnimator.GetBool("Using"));
        Assert.NotEqual(bit.eulerAngles, weapons.drillRotationalPart.localRotation.eulerAngles);

        // Key 1 selects the bat. A voidmite is force-spawned and then placed one unit in front of
        // the camera so the swing reaches it.
        Do("press 1");
        var spawner = Object.FindAnyObjectByType<S_EnemySpawner>(FindObjectsInactive.Include);
        spawner.gameObject.SetActive(true);
        spawner.ForceSpawn();
        var mite = Host.All<M_Voidmite>().Single();
        Transform camera = Control.s_firstPersonController.playerCamera;
        Host.Frame();
        mite.transform.position = camera.position + camera.forward;
        Do("press left", "wait 0.15");
        // The swing costs 10 of the 100 stamina, plays the attack animation, leaves the mite at 65
        // health and plays "Bonk" on the shared 3D source.
        Assert.Equal(90f, Player.healthSystem.currentStamina, 0);
        Assert.Equal("WeaponAttack", weapons.weaponAnimator.lastPlayed);
        Assert.Equal(65f, mite.myHealth);
        Assert.Equal("Bonk", LastSound(Control.sfx.generalAudioSource3D));

        WalkToTheChair();
        // Key 3 is ignored while the player is seated, so the bat stays selected.
        Do("press F", "press 3");
        Assert.Equal(0, weapons.currentWeaponToolIndex);
    }

    [Fact]
    public void DrillingMinesResourcesAndFCollectsDebris()
    {
        Play.Game();
        WalkIntoTheChamber();
        Do("mouse -45 0");
        // Facing the oil rock with the bat selected shows NeedDrill. Switching to the drill
        // changes the prompt to the mining hint.
        Assert.True(Prompt("NeedDrill"));
        Do("press 2", "wait 0.05");
        Assert.True(Prompt("PressLeftMouseToMine"));
        Host.Hold(KeyCode.Mouse0);
        Host.Run(2.5f);
        var bar = Control.s_firstPersonController.playerCamera.GetComponent<S_PlayerInteractor>().mininingBar;
        Assert.True(bar.gameObject.activeSelf);
        // After 2.5 s of drilling the bar is about half full. The rock is mined out after about 5
        // s in total, giving 1 oil and removing the rock.
        Assert.InRange(bar.scale.x, 0.45f, 0.55f);
        Host.Run(2.6f);
        Host.Release(KeyCode.Mouse0);
        Do("wait 0.1");
        Assert.Equal(1, Player.oilUnits);
        Assert.Equal("1", Player.text_Oil.text);
        Assert.Null(UnityEngine.GameObject.Find("OilRock"));

        // A small turn brings the debris into view. F collects it and removes it from the scene.
        Do("mouse 13.3 0");
        Assert.True(Prompt("CanCollect"));
        Do("press F", "wait 0.1");
        Assert.Equal(1, Player.spaceDebrisUnits);
        Assert.Null(UnityEngine.GameObject.Find("Debris"));

        // 150 voidolite units fill half of the voidolite bar.
        for (int i = 0; i < 150; i++) Player.ObjectCollected(S_Player.CollectedObjectType.Voidolite);
        Do("wait 0.1");
        Assert.Equal(0.5f, Player.voidoliteBar.scale.x, 3);
    }

    [Fact]
    public void DepositsTakeOilAndTurnEnergyIntoGeneratorHealth()
    {
        Play.Game();
        // Stepping left for 0.34 s reaches the oil station. The prompt reflects whether the player
        // holds oil, and F moves one unit from the player into the station's oilToConsume.
        Do("hold A 0.34", "wait 0.1");
        Assert.True(Prompt("DontHaveOil"));
        Player.ObjectCollected(S_Player.CollectedObjectType.Oil);
        Do("wait 0.1");
        Assert.True(Prompt("PressFToGiveOil"));
        Do("press F");
        Assert.Equal(0, Player.oilUnits);
        Assert.Equal(1, Ship.oilStation.oilToConsume);

        // The next 0.34 s to the left reaches the energy deposit. One energy unit raises the
        // generator from 50 to 60 health.
        Do("hold A 0.34", "wait 0.1");
        Assert.True(Prompt("DontHaveEnergy"));
        Player.ObjectCollected(S_Player.CollectedObjectType.Energy);
        Do("wait 0.1");
        Assert.True(Prompt("PressFToGiveEnergy"));
        Do("press F");
        Assert.Equal(0, Player.energyUnits);
        Assert.Equal(60f, Ship.electricGenerator.systemHealth);
    }

    [Fact]
    public void VoidmitesSpawnChaseRamAndDie()
    {
        // The voidmites flag lets enemies spawn on their own. Twenty seconds yield between 2 and
        // 10 of them.
        Play.Game(voidmites: true);
        var spawner = Host.All<S_EnemySpawner>()[0];
        Host.Run(20f);
        Assert.InRange(Host.All<M_Voidmite>().Count, 2, 10);
        // Clearing takes effect by the next frame.
        spawner.ClearAllEnemies();
        Host.Frame();
        Assert.Empty(Host.All<M_Voidmite>());

        spawner.ForceSpawn();
        var mite = Host.All<M_Voidmite>().Single();
        Vector3 fromPlayer = mite.transform.position - Body.position;
        // A forced spawn appears 8 to 25 units from the player, at the player's height, and
        // outside the main camera's view.
        Assert.InRange(fromPlayer.magnitude, 8f, 25f);
        Assert.Equal(0f, fromPlayer.y, 3);
        Vector3 seen = Camera.main.WorldToViewportPoint(mite.transform.position);
        // The mite is in view only if it is in front of the camera (z > 0) and inside the 0–1
        // viewport square on both axes. The assertion requires that it is not.
        Assert.False(seen.z > 0 && seen.x >= 0 && seen.x <= 1 && seen.y >= 0 && seen.y <= 1);
        Host.Frame();
        // After one frame the mite is chasing one of the ship's weak points.
        var target = mite.currentChasingTarget.GetComponent<S_PlayerShipWeakPoint>();
        Assert.NotNull(target);
        spawner.gameObject.SetActive(false);
        spawner.gameObject.SetActive(true);
        float health = Ship.detector.systemHealth + Ship.electricGenerator.systemHealth + Ship.thrusters.systemHealth;
        // The mite is placed 5 units above its target. Within 3.5 s the three modules have lost 15
        // health in total and the attack sound has played.
        mite.transform.position = target.transform.position + Vector3.up * 5;
        Host.Run(0.5f);
        Assert.True(mite.healthBar.gameObject.activeSelf);
        Host.Run(3f);
        Assert.Equal(health - 15, Ship.detector.systemHealth + Ship.electricGenerator.systemHealth + Ship.thrusters.systemHealth);
        Assert.Equal("VoidmiteAttack", LastSound(mite.audioSource));

        // 101 damage kills the mite. Half a second later it is falling, and within another 0.6 s
        // it has been destroyed, so Unity's overloaded equality with null reports true.
        mite.DealDamage(101);
        Assert.False(mite.isAlive);
        Host.Run(0.5f);
        Assert.True(mite.GetComponent<Rigidbody>().linearVelocity.y < 0);
        Host.Run(0.6f);
        Assert.True(mite == null);
    }

    [Fact]
    public void WeakPointsDamageTheirModulesAndBrokenThrustersRaiseTheAlert()
    {
        Play.Game();
        // ToDictionary throws on a repeated key, so there must be exactly one weak point per type.
        var weakPoints = Ship.enemyTargets.Cast<S_PlayerShipWeakPoint>().ToDictionary(w => w.myWeakPointType);
        Ship.thrusters.moduleEnabled = true;
        // Detector damage passes straight to its module, so 20 minus 5 leaves 15.
        weakPoints[S_PlayerShipWeakPoint.WeakPointType.Detector].DealDamage(5);
        Assert.Equal(15f, Ship.detector.systemHealth);

        // Thrusters at 20 health take 20 damage and reach 0. The weak point dies, the module turns
        // off, its lever locks, the OFF particles show and the ship status becomes Alert.
        weakPoints[S_PlayerShipWeakPoint.WeakPointType.Thruster].DealDamage(20);
        Assert.Equal(0f, Ship.thrusters.systemHealth);
        Assert.False(weakPoints[S_PlayerShipWeakPoint.WeakPointType.Thruster].IsAlive());
        Assert.False(Ship.thrusters.moduleEnabled);
        Assert.True(Ship.thrusters.thrusterLever.isLocked);
        Assert.True(Ship.thrusters.thrusterParticles_OFF.activeSelf);
        Assert.Equal(M_ShipStatusData.Status.Alert, Control.s_ShipController.shipStatusData.myStatus);

        // Damage of 60 on the generator's weak point, against its 50 health, cuts the ship's
        // power.
        weakPoints[S_PlayerShipWeakPoint.WeakPointType.Generator].DealDamage(60);
        Assert.False(Ship.HasElectricity());
    }

    [Fact]
    public void PlayerTakesDamageDiesOnceAndRespawnsWithSpace()
    {
        Play.Game();
        // X deals 20 damage. A bat swing then costs 10 stamina, and after 2 s only about 0.7 of it
        // has come back.
        Do("press X");
        Assert.Equal(80f, Player.healthSystem.currentHealth);
        Do("press left");
        Do("wait 2");
        Assert.Equal(90.7f, Player.healthSystem.currentStamina, 1);

        // Four more hits take health from 80 to 0. The alive HUD hides and the dead HUD shows.
        Do("press X", "press X", "press X", "press X");
        Assert.False(Player.isAlive);
        var huds = Host.All<S_UIPlayer_DisplayCanvasGroupAliveStatus>();
        Assert.Equal(0f, huds.Single(h => h.displayWhenAlive).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, huds.Single(h => !h.displayWhenAlive).GetComponent<CanvasGroup>().alpha);
        Vector3 where = Body.position;
        // While dead, holding W does not move the body.
        Do("hold W 1");
        Near(where, Body.position);

        // Space respawns the player at full health at the recharge station and shows the alive HUD
        // again.
        Do("press Space");
        Assert.True(Player.isAlive);
        Assert.Equal(100f, Player.healthSystem.currentHealth);
        Near(Ship.rechargeStation.respawnOriginTransform.position, Body.position);
        Assert.Equal(1f, huds.Single(h => h.displayWhenAlive).GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ZoneDetectorsReportWhereThePlayerIs()
    {
        Play.Game();
        // The dictionary needs exactly one detector per collider type. Inside the ship the
        // InsideShip detector is set.
        var zones = Host.All<S_PlayerShip_ColliderDetector>().ToDictionary(z => z.myType);
        Assert.True(zones[S_PlayerShip_ColliderDetector.ColliderType.InsideShip].insideCollider);
        Assert.Equal(S_GeneralControl.PlayerCurrentZone.InsideShip, Control.currentPlayerZone);
        WalkIntoTheChamber();
        Assert.True(zones[S_PlayerShip_ColliderDetector.ColliderType.VoidChamber].insideCollider);
        Assert.Equal(S_GeneralControl.PlayerCurrentZone.InVoidChamberOrOutside, Control.currentPlayerZone);
        // This route leads from the chamber to the cockpit. Afterwards the cockpit detector is
        // set, the chamber detector has cleared and the zone is back to InsideShip.
        Do("hold D 1.8", "mouse 90 0", "hold W 2.5", "wait 0.3");
        Assert.True(zones[S_PlayerShip_ColliderDetector.ColliderType.Cockpit].insideCollider);
        Assert.False(zones[S_PlayerShip_ColliderDetector.ColliderType.VoidChamber].insideCollider);
        Assert.Equal(S_GeneralControl.PlayerCurrentZone.InsideShip, Control.currentPlayerZone);
    }

    [Fact]
    public void RLoadsTheMenu()
    {
        Play.Game();
        // R brings back a single menu and leaves no player ship in the scene.
        Do("press R");
        Assert.Single(Host.All<S_MainMenu>());
        Assert.Empty(Host.All<S_PlayerShip>());
    }
}
