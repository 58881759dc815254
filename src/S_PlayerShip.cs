/*
 * Singleton for the ship interior. It holds the module references, sets their starting state and
 * lists the weak points enemies may aim at. Each frame it copies the flying ship's pose so the
 * interior moves with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class S_PlayerShip : MonoBehaviour
{
    public static S_PlayerShip instance;

    public S_PlayerShip_Modules_ElectricGenerator electricGenerator;
    public S_PlayerShip_Modules_Detector detector;
    public S_PlayerShip_Modules_VoidChamber voidChamber;
    public S_PlayerShip_Modules_OilStation oilStation;
    public S_PlayerShip_Modules_RechargeStation rechargeStation;
    public S_PlayerShip_Modules_Thrusters thrusters;
    public S_PlayerShip_Modules_Mainframe mainframe;

    public List<Transform> weakPointTargets;

    public List<IEnemyTarget> enemyTargets;
    public IEnemyTarget playerEnemyTarget;

    private void Awake()
    {
        // The last instance to run Awake is the one reached through S_PlayerShip.instance.
        instance = this;

        playerEnemyTarget = S_GeneralControl.instance.s_FirstPersonControllerInSpace;

        enemyTargets = new List<IEnemyTarget>();

        // Needs at least three entries in weakPointTargets; only the first three are used.
        enemyTargets.Add(weakPointTargets[0].GetComponent<IEnemyTarget>());
        enemyTargets.Add(weakPointTargets[1].GetComponent<IEnemyTarget>());
        enemyTargets.Add(weakPointTargets[2].GetComponent<IEnemyTarget>());

        // Runs in Awake, before the modules' Start, so each module's Start syncs its lever to
        // these values.
        NewGameState();
    }
    public void NewGameState()
    {
        electricGenerator.moduleEnabled = true;
        electricGenerator.systemHealth = 50;

        detector.moduleEnabled = false;
        detector.systemHealth = 20;

        thrusters.moduleEnabled = false;
        thrusters.systemHealth = 20;
    }
    public bool HasElectricity()
    {
        return electricGenerator.HasElectricity();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so this follows the ship after it has moved this frame.
    /// </summary>
    void LateUpdate()
    {
        transform.position = S_GeneralControl.instance.s_ShipController.playerShip.transform.position;
        transform.rotation = S_GeneralControl.instance.s_ShipController.playerShip.transform.rotation;
    }
}
