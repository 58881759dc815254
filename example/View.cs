// What the start prints after each command: what the screen shows, and a short line of the world.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class View
{
    static readonly string[] ToolNames = { "Bat", "Drill", "Welder" };

    static T Private<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    static string OnOff(bool b) => b ? "on" : "off";

    public static string Describe()
    {
        var menu = Host.All<S_MainMenu>().FirstOrDefault();
        if (menu != null)
        {
            return $"menu: overlay {menu.blackoutCanvasGroup.alpha:0.00} | view {menu.cameraPositionIndex + 1} of {menu.cameraPositions.Length}, camera at {menu.cameraTransform.position}"
                + (Application.openedURLs.Count > 0 ? " | opened " + string.Join(", ", Application.openedURLs) : "");
        }
        var control = S_GeneralControl.instance;
        var ship = S_PlayerShip.instance;
        if (control == null || ship == null) return "(loading)";
        var player = control.player;
        var interactor = control.s_firstPersonController.playerCamera.GetComponent<S_PlayerInteractor>();
        var prompts = Scenes.Prompts.Where(p => p.Value.activeSelf).Select(p => p.Key).ToList();
        if (interactor.mininingBar.gameObject.activeSelf) prompts.Add($"Mining {interactor.mininingBar.scale.x:0.00}");
        var huds = Host.All<S_UIPlayer_DisplayCanvasGroupAliveStatus>();
        string hud = string.Join(", ", huds.Where(h => h.GetComponent<CanvasGroup>().alpha > 0).Select(h => h.name));
        var health = player.healthSystem;
        string screen = $"screen: overlay {control.blackoutCanvasGroup.alpha:0.00} | prompts: {(prompts.Count == 0 ? "none" : string.Join(", ", prompts))}"
            + $" | oil {player.text_Oil.text} energy {player.text_Energy.text} debris {player.text_Debris.text} voidolite {player.voidoliteBar.scale.x:0.000}"
            + $" | health {health.currentHealth:0} stamina {health.currentStamina:0.0} | tool {ToolNames[player.weaponSystem.currentWeaponToolIndex]} | {(player.isAlive ? "alive" : "dead")}, showing {hud}";

        var zones = Host.All<S_PlayerShip_ColliderDetector>().Where(z => z.insideCollider).Select(z => z.myType.ToString());
        var chamber = ship.voidChamber;
        string Door(S_PlayerShip_Door d) => $"{Mathf.Abs(Private<Transform>(d, "rightDoorPart").localPosition.x - 0.75f) / 2f:0.00} open";
        var generator = ship.electricGenerator;
        var detector = ship.detector;
        var thrusters = ship.thrusters;
        var mites = Host.All<M_Voidmite>();
        string world = $"world: t {Time.time:0.00} s | mode {control.currentControlMode}, zone {control.currentPlayerZone} (in {string.Join("+", zones)})"
            + $" | player {player.playerTransform.position} ship {control.s_ShipController.playerShip.transform.position}"
            + $" | airlock {chamber.currentState}, inner {Door(chamber.doorInside)}, outer {Door(chamber.doorOutside)}"
            + $" | generator {OnOff(generator.moduleEnabled)} lever {OnOff(generator.electricGeneratorLever.leverCurrentState)} health {generator.systemHealth:0} power {OnOff(generator.HasElectricity())}"
            + $" | detector {OnOff(detector.moduleEnabled)} lever {OnOff(detector.moduleLever.leverCurrentState)} health {detector.systemHealth:0} screens {OnOff(detector.screenCanvas.activeSelf)}"
            + $" | thrusters {OnOff(thrusters.moduleEnabled)} lever {OnOff(thrusters.thrusterLever.leverCurrentState)}{(thrusters.thrusterLever.isLocked ? " locked" : "")} health {thrusters.systemHealth:0} on {OnOff(thrusters.ThrustersAreOn())}"
            + $" | status {control.s_ShipController.shipStatusData.myStatus} | resources {Host.All<M_MineableResource>().Count} debris {Host.All<M_SpaceDebris>().Count}"
            + $" | voidmites {mites.Count}{(mites.Count > 0 ? ": " + string.Join(" ", mites.Select(m => $"{m.myHealth:0}/{Private<object>(m, "currentState")}")) : "")}";
        return screen + "\n" + world;
    }
}
