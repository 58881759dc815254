/*
 * Power module for the ship. HasElectricity is true only while the lever-driven enabled flag is on
 * and health is above zero, and other modules ask for it through S_PlayerShip. Switching power on
 * or off toggles the lights, plays a clip and sets the emission of the listed materials to white
 * or black.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class S_PlayerShip_Modules_ElectricGenerator : MonoBehaviour
{
    public bool moduleEnabled = false;

    public S_Interactables_BasicLever electricGeneratorLever;
    public MeshRenderer[] meshRendererWithEmission;
    public AudioSource myAudioSource;
    public AudioClip clip_ElectricityOff;
    public AudioClip clip_ElectricityOn;
    public Material[] materialsWithEmission;

    public GameObject screenCanvas;
    public S_UI_Bar statusBar;
    [Range(0, 100)] public float systemHealth = 100;
    public Transform weakPointTransform;

    public GameObject[] lights;



    void Start()
    {
        electricGeneratorLever.OnLeverStateChanged += LeverHasChangedState;
        electricGeneratorLever.SetLeverStateNoNotify(moduleEnabled);

        // PlayOneShot does not play on a disabled AudioSource, so the start-up state is applied
        // without a sound.
        myAudioSource.enabled = false;
        LeverHasChangedState(moduleEnabled);
        myAudioSource.enabled = true;
    }

    void OnDestroy()
    {
        electricGeneratorLever.OnLeverStateChanged -= LeverHasChangedState;
    }

    public bool HasElectricity()
    {
        return moduleEnabled == true && systemHealth > 0f;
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

        // The V key toggles power directly; the lever's state and pose do not change.
        if (Keyboard.current.vKey.wasPressedThisFrame)
        {
            LeverHasChangedState(!moduleEnabled);
        }
    }

    public void DealDamage(float damage)
    {
        // Example: health 50 hit for 60 goes to -10, is clamped to 0 and plays the off clip once,
        // and later hits start from 0 and stay silent. moduleEnabled is left on, so power returns
        // once health rises again, for example from an energy deposit.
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
        myAudioSource.PlayOneShot(clip_ElectricityOff);
    }
    void LeverHasChangedState(bool newState)
    {
        moduleEnabled = newState;

        //Turn off/on lights
        foreach(GameObject light in lights)
        {
            light.SetActive(moduleEnabled);
        }
        

        if (moduleEnabled == true)
        {
            myAudioSource.PlayOneShot(clip_ElectricityOn);

            foreach (Material m in materialsWithEmission)
            {
                m.SetColor("_EmissionColor", Color.white);
            }
        }
        else
        {
            myAudioSource.PlayOneShot(clip_ElectricityOff);

            foreach (Material m in materialsWithEmission)
            {
                m.SetColor("_EmissionColor", Color.black);
            }
        }
    }
}
