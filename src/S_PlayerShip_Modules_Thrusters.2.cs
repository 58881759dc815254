using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Thruster module: a lever toggles it, the ship's electricity gates it, and health at zero
/// disables thrust while the screen can stay on.
/// </summary>
public class S_PlayerShip_Modules_Thrusters : MonoBehaviour
{
    [Range(0,100)]
    public float systemHealth = 100;

    public bool moduleEnabled;

    public S_Interactables_BasicLever moduleLever;

    public GameObject screenCanvas;
    public S_UI_Bar statusBar;

    public Transform weakPointTransform;

    // Start is called before the first frame update
    void Start()
    {
        moduleLever.OnLeverStateChanged += LeverHasChanged;
        // Sync the lever to the serialized starting state without firing LeverHasChanged back into
        // this module.
        moduleLever.SetLeverStateNoNotify(moduleEnabled);
    }

    private void OnDestroy()
    {
        moduleLever.OnLeverStateChanged -= LeverHasChanged;
    }

    public void LeverHasChanged(bool state)
    {
        moduleEnabled = state;
    }

    // Update is called once per frame
    void Update()
    {
        // The screen shows only with power and the lever on; health alone never hides it, so a
        // broken module still shows an empty bar.
        if(S_PlayerShip.instance.HasElectricity() && moduleEnabled)
        {
            // Maps health 0..100 to a 0..1 bar scale, e.g. 35 health gives 0.35.
            statusBar.SetValue(systemHealth / 100);
            screenCanvas.SetActive(true);
        }else
        {
            //Turn off screen.
            screenCanvas.SetActive(false);
        }
    }

    /// <summary>
    /// Negative damage raises health with no upper clamp, so it can go past 100.
    /// </summary>
    public void DealDamage(float damage)
    {
        float lastSystemHealth = systemHealth;
        systemHealth -= damage;
        if(systemHealth < 0)
        {
            systemHealth = 0;
            // SystemBroke fires once, on the hit that crosses zero; later hits at zero skip it.
            if(lastSystemHealth > 0)
                SystemBroke();
        }
    }

    void SystemBroke()
    {
    }

    /// <summary>
    /// Thrust needs all three: power, lever on and health above zero.
    /// </summary>
    public bool ThrustersAreOn()
    {
        if(S_PlayerShip.instance.HasElectricity() && moduleEnabled && systemHealth > 0)
            return true;
        else
            return false;
    }

}
