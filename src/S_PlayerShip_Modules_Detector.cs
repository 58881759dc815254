/*
 * Detector module whose screen and detection canvases show only while the ship has electricity and
 * the lever has this module enabled. The dish turns only when health is also above zero.
 */
using UnityEngine;

public class S_PlayerShip_Modules_Detector : MonoBehaviour
{
    public Transform dishAntenna;
    public GameObject canvasEnemyDetection;
    public GameObject canvasResourcesDetection;
    
    public S_Interactables_BasicLever moduleLever;

    public bool moduleEnabled = true;
    
    public GameObject screenCanvas;
    public S_UI_Bar statusBar;
    [Range(0, 100)] public float systemHealth = 100;
    public Transform weakPointTransform;

    void Start()
    {
        moduleLever.OnLeverStateChanged += LeverHasChanged;
        // Subscribes first, then syncs the lever silently. The lever then matches moduleEnabled,
        // as set by S_PlayerShip.NewGameState, without calling back.
        moduleLever.SetLeverStateNoNotify(moduleEnabled);
    }

    void OnDestroy()
    {
        moduleLever.OnLeverStateChanged -= LeverHasChanged;
    }

    /// <summary>
    /// Only records the state; Update applies it on its next run.
    /// </summary>
    public void LeverHasChanged(bool state)
    {
        moduleEnabled = state;
    }
    public void EnergyConditionsStateChages()
    {

    }

    /// <summary>
    /// Health is clamped at 0. SystemBroke runs only on the hit that first takes health to zero.
    /// </summary>
    public void DealDamage(float damage)
    {
        float previousHealth = systemHealth;

        systemHealth -= damage;

        if (systemHealth <= 0f)
        {
            systemHealth = 0f;

            if (previousHealth > 0f)
            {
                SystemBroke();
            }
        }
    }

    void SystemBroke()
    {

    }


    void Update()
    {
        if(S_PlayerShip.instance.HasElectricity() == true && moduleEnabled == true)
        {
            statusBar.SetValue(systemHealth / 100f);

            screenCanvas.SetActive(true);
            canvasEnemyDetection.SetActive(true);
            canvasResourcesDetection.SetActive(true);

            if (systemHealth > 0)
            {
                PerformAntennaFunction();
            }
        }
        else
        {
            screenCanvas.SetActive(false);

            canvasEnemyDetection.SetActive(false);
            canvasResourcesDetection.SetActive(false);
        }
    }

    void PerformAntennaFunction()
    {
        // Turns the dish 30 degrees per second about its local forward axis.
        dishAntenna.Rotate(Vector3.forward * Time.deltaTime * 30);
    }
}
