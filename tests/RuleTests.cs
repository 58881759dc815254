/*
 * Pins down the edge-case rules the game features rely on: lever locks, deposit caps, mining
 * resets, once-only death, cooldowns, enemy caps and zone release delays. Each test starts from
 * Play.Game, drives scripted steps and reads the live objects, including a private field read
 * through reflection.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Chamber = S_PlayerShip_Modules_VoidChamber.ChamberState;

/// <summary>The rules the jobs rest on, where they can break.</summary>
public class RuleTests
{
    /// <summary>
    /// A door's moving part sits at local x 0.75 when closed, so this returns 0 when closed and
    /// about 2 when fully open.
    /// </summary>
    static float Slide(S_PlayerShip_Door door) => door.transform.GetChild(1).localPosition.x - 0.75f;

    [Fact]
    public void ShipLeverLocksForPointNineSecondsWhileTheInnerDoorMoves()
    {
        Play.Game();
        var chamber = Ship.voidChamber;
        // Stepping left for 1.02 s reaches the ship-side chamber lever. After F it locks and hides
        // its prompt, so a second F 0.2 s later is ignored.
        Do("hold A 1.02", "press F", "wait 0.2");
        Assert.True(chamber.leverInsideTheShip.isLocked);
        Assert.False(Prompt("CanInteract"));
        Do("press F");
        Assert.Equal(Chamber.OpenToTheShip, chamber.currentState);
        // The inner door has not moved 0.2 s after the press, is moving by 0.6 s and is unlocked
        // by 1.0 s. F then closes the chamber within 1.5 s.
        Assert.Equal(0f, Slide(chamber.doorInside));
        Do("wait 0.4");
        Assert.True(Slide(chamber.doorInside) > 0f);
        Do("wait 0.4");
        Assert.False(chamber.leverInsideTheShip.isLocked);
        Do("press F", "wait 1.5");
        Assert.Equal(Chamber.Closed, chamber.currentState);
        Assert.Equal(0f, Slide(chamber.doorInside), 2);
    }

    [Fact]
    public void ChamberLeverDoesNothingWhileTheChamberIsClosed()
    {
        Play.Game();
        var chamber = Ship.voidChamber;
        // Pressing the chamber-side lever while the chamber is closed changes nothing, even after
        // 5 s.
        chamber.leverInsideTheChamber.OnPress();
        Do("wait 5");
        Assert.Equal(Chamber.Closed, chamber.currentState);
        Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_InsideShip, Control.currentControlMode);
        Assert.Equal(0f, Slide(chamber.doorOutside));
    }

    [Fact]
    public void EnergyDepositCapsTheGeneratorAtOneHundredAndRefusesWhenFull()
    {
        Play.Game();
        Ship.electricGenerator.systemHealth = 95;
        Player.ObjectCollected(S_Player.CollectedObjectType.Energy);
        Player.ObjectCollected(S_Player.CollectedObjectType.Energy);
        // One energy unit adds 10, so 95 is capped at 100 and the unit is used. At 100 a second F
        // is refused and the player keeps the remaining unit.
        Do("hold A 0.68", "press F");
        Assert.Equal(100f, Ship.electricGenerator.systemHealth);
        Assert.Equal(1, Player.energyUnits);
        Do("press F");
        Assert.Equal(100f, Ship.electricGenerator.systemHealth);
        Assert.Equal(1, Player.energyUnits);
    }

    [Fact]
    public void VoidoliteTakesTenSecondsAndLettingGoStartsOver()
    {
        Play.Game();
        WalkIntoTheChamber();
        // Oil needs about 5 s of drilling. Two 3 s holds separated by a release still give
        // nothing, so progress resets when the button is let go.
        Do("mouse -45 0", "press 2", "hold left 3", "wait 0.1", "hold left 3");
        Assert.Equal(0, Player.oilUnits);
        // Voidolite is not mined after 5.1 s but is after 10.1 s.
        Do("mouse -17.6 0", "hold left 5.1");
        Assert.Equal(0, Player.voidoliteUnits);
        Do("hold left 10.1");
        Assert.Equal(1, Player.voidoliteUnits);
    }

    [Fact]
    public void DeathFiresOnceAndRespawnResetsThePlayerAndTheAirlock()
    {
        Play.Game();
        int deaths = 0;
        // The event is static, so the handler is removed in finally to keep it from firing in
        // later tests.
        S_Player.AliveStatusChanged count = alive => { if (!alive) deaths++; };
        S_Player.OnAliveStatusChanged += count;
        try
        {
            WalkIntoTheChamber();
            Do("press F", "wait 5", "press left");
            Assert.Equal(S_GeneralControl.CurrentControlMode.FirstPerson_OutsideShip, Control.currentControlMode);
            // Six hits deal 120 damage against 100 health, but only one death is counted.
            Do("press X", "press X", "press X", "press X", "press X", "press X");
            Assert.Equal(1, deaths);
        }
        finally
        {
            S_Player.OnAliveStatusChanged -= count;
        }
        // Respawning from outside also closes the airlock and its outer door and gives back the
        // walking controller.
        Do("press Space", "wait 1");
        Assert.Equal(100f, Player.healthSystem.currentHealth);
        Assert.Equal(100f, Player.healthSystem.currentStamina);
        Assert.Equal(Chamber.Closed, Ship.voidChamber.currentState);
        Assert.Equal(0f, Slide(Ship.voidChamber.doorOutside), 2);
        Assert.True(Control.s_firstPersonController.enabled && !Control.s_FirstPersonControllerInSpace.enabled);
        Near(Ship.rechargeStation.respawnOriginTransform.position, Body.position);
    }

    [Fact]
    public void AfterARestartTheNewGameStillShowsTheDeadHud()
    {
        Play.Game();
        // After R and Play start a new game, five hits must still show the dead HUD. That HUD
        // belongs to the new scene.
        Do("press R", "click Play", "wait 1", "press X", "press X", "press X", "press X", "press X");
        var dead = Host.All<S_UIPlayer_DisplayCanvasGroupAliveStatus>().Single(h => !h.displayWhenAlive);
        Assert.Equal(1f, dead.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ToolsWrapBothWaysAndTheBatNeedsStaminaAndCoolsDown()
    {
        Play.Game();
        var weapons = Player.weaponSystem;
        // Scrolling down from index 0 wraps to 2, and scrolling up from 2 wraps to 0.
        Do("scroll -1");
        Assert.Equal(2, weapons.currentWeaponToolIndex);
        Do("scroll 1");
        Assert.Equal(0, weapons.currentWeaponToolIndex);

        // The second, immediate swing costs nothing, so the bat has a cooldown. After 0.6 s a
        // swing costs 10 again. With only 5 stamina the swing is refused and nothing is spent.
        Do("press left", "press left");
        Assert.Equal(90f, Player.healthSystem.currentStamina, 0);
        Do("wait 0.6", "press left");
        Assert.Equal(80f, Player.healthSystem.currentStamina, 0);
        Player.healthSystem.currentStamina = 5;
        Do("wait 0.6", "press left");
        Assert.Equal(5f, Player.healthSystem.currentStamina, 0);
    }

    [Fact]
    public void VoidmiteRecoilsWhileAboveZeroDiesAtZeroOnceAndWandersWhileThePlayerIsDead()
    {
        Play.Game();
        var spawner = Object.FindAnyObjectByType<S_EnemySpawner>(FindObjectsInactive.Include);
        spawner.gameObject.SetActive(true);
        // Twelve forced spawns leave 10 voidmites, so the spawner caps them at 10.
        for (int i = 0; i < 12; i++) spawner.ForceSpawn();
        Host.Frame();
        Assert.Equal(10, Host.All<M_Voidmite>().Count);
        spawner.gameObject.SetActive(false);
        spawner.gameObject.SetActive(true);
        var mite = Host.All<M_Voidmite>()[0];

        mite.TakeDamage(50, Vector3.forward);
        Assert.True(mite.isAlive);
        // currentState is private, so it is read through reflection and compared by its ToString
        // name.
        Assert.Equal("Recoil", typeof(M_Voidmite).GetField("currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mite).ToString());
        mite.TakeDamage(50, Vector3.forward);
        Assert.False(mite.isAlive);
        // Damage after death keeps the mite dead and does not play the death sound a second time.
        mite.TakeDamage(1, Vector3.forward);
        Assert.False(mite.isAlive);
        Assert.Single(mite.audioSource.played, "VoidmiteDead");

        // Five hits kill the player. Every voidmite still alive then wanders.
        Do("press X", "press X", "press X", "press X", "press X", "wait 0.1");
        Assert.All(Host.All<M_Voidmite>().Where(m => m.isAlive), m => Assert.Equal("Wander",
            typeof(M_Voidmite).GetField("currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m).ToString()));
    }

    [Fact]
    public void ZonesLetGoAFifthOfASecondAfterThePlayerLeaves()
    {
        Play.Game();
        var chamber = Host.All<S_PlayerShip_ColliderDetector>().Single(z => z.myType == S_PlayerShip_ColliderDetector.ColliderType.VoidChamber);
        WalkIntoTheChamber();
        // The chamber detector is still set 0.1 s after the player leaves and has cleared by 0.3
        // s.
        Do("hold D 0.5", "wait 0.1");
        Assert.True(chamber.insideCollider);
        Do("wait 0.2");
        Assert.False(chamber.insideCollider);
    }
}
