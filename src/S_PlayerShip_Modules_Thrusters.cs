/*
 * Thruster module driven by its lever. Each state change plays a clip, swaps the on and off
 * particle objects and sets material emission. When damage first takes health to zero, it forces
 * the thrusters off, locks the lever and puts the ship controller's status into Alert.
 */
using UnityEngine;

public partial class S_PlayerShip_Modules_Thrusters : MonoBehaviour
{
    public bool moduleEnabled = false;

    public S_Interactables_BasicLever thrusterLever;
    public MeshRenderer[] meshRendererWithEmission;
    public AudioSource myAudioSource;
    public AudioClip clip_ThrusterOff;
    public AudioClip clip_ThrusterOn;
    public Material[] materialsWithEmission;
    public GameObject pointLight;
    public GameObject thrusterParticles_OFF;
    public GameObject thrusterParticles_ON;

    public GameObject screenCanvas;
    public S_UI_Bar statusBar;
    [Range(0, 100)] public float systemHealth = 100;
    public Transform weakPointTransform;


    void Start()
    {
        thrusterLever.OnLeverStateChanged += LeverHasChangedState;
        // The lever is synced silently and the audio source is disabled around the first apply, so
        // start-up makes no sound.
        thrusterLever.SetLeverStateNoNotify(moduleEnabled);

        myAudioSource.enabled = false;
        LeverHasChangedState(moduleEnabled);
        myAudioSource.enabled = true;
    }

    void OnDestroy()
    {
        thrusterLever.OnLeverStateChanged -= LeverHasChangedState;
    }

    /// <summary>
    /// Always true, so Update always shows the status screen, whatever the generator's state.
    /// </summary>
    public bool HasElectricity()
    {
        return true;
    }

    void Update()
    {
        if (HasElectricity() == true)
        {
            statusBar.SetValue(systemHealth / 100f);

            screenCanvas.SetActive(true);
        }
        else
        {
            screenCanvas.SetActive(false);
        }
    }

    private void DealDamage_Direct(float damage)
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

    /// <summary>
    /// Public entry the weak point calls; the damage and break logic is in DealDamage_Direct.
    /// </summary>
    public void DealDamage(float damage)
    {
        DealDamage_Direct(damage);
    }

    void SystemBroke()
    {
        // Turns the module off without touching the lever, which keeps its state and pose.
        // LockLever then disables its collider so it cannot be pressed again.
        LeverHasChangedState(false);
        thrusterLever.LockLever();

        S_GeneralControl.instance.s_ShipController.shipStatusData.myStatus = M_ShipStatusData.Status.Alert;
        S_GeneralControl.instance.s_ShipController.shipStatusData.SetStatus_Override(M_ShipStatusData.Status.Alert);
    }
    void LeverHasChangedState(bool active)
    {
        moduleEnabled = active;

        if (active == true)
        {
            myAudioSource.PlayOneShot(clip_ThrusterOn);
            thrusterParticles_ON.SetActive(true);
            thrusterParticles_OFF.SetActive(false);

            foreach (Material m in materialsWithEmission)
            {
                m.SetColor("_EmissionColor", Color.white);
            }
        }
        else
        {
            myAudioSource.PlayOneShot(clip_ThrusterOff);
            thrusterParticles_ON.SetActive(false);
            thrusterParticles_OFF.SetActive(true);

            foreach (Material m in materialsWithEmission)
            {
                m.SetColor("_EmissionColor", Color.black);
            }
        }
    }
}
