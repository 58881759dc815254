/*
 * Tracks the player's collected resources, shows them on UI text and a bar every frame, and sends
 * damage, stamina, death and respawn through the health system and ship objects. Death only clears
 * isAlive and raises the static OnAliveStatusChanged event. Pressing space while dead calls
 * RespawnPlayer, which resets health, places the player at the recharge station's respawn point,
 * switches to the inside-ship controller and raises the event again. Start relies on
 * S_GeneralControl.instance already being set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class S_Player : MonoBehaviour
{
    
    public S_Player_WeaponSystem weaponSystem;
    public S_Player_HealthSystem healthSystem;

    public Transform playerTransform;

    public int oilUnits;
    public int energyUnits;
    public int spaceDebrisUnits;
    public int voidoliteUnits;

    public TMP_Text text_Oil;
    public TMP_Text text_Energy;
    public TMP_Text text_Debris;

    public S_UI_Bar voidoliteBar;

    public bool isAlive = true;

    private void Start()
    {
        // Replaces any inspector value, so RespawnPlayer moves the first-person controller's own
        // transform.
        playerTransform = S_GeneralControl.instance.s_firstPersonController.transform;
        oilUnits = 0;
        energyUnits = 0;
        spaceDebrisUnits = 0;
        voidoliteUnits = 0;
        RespawnPlayer();
    }

    private void Update()
    {
        text_Oil.text = oilUnits.ToString();
        text_Energy.text = energyUnits.ToString();
        text_Debris.text = spaceDebrisUnits.ToString();
        // The bar fills as voidolite over 300, so 150 units gives 0.5 and counts above 300 pass
        // values above 1.
        voidoliteBar.SetValue((float)voidoliteUnits / 300);

        if (Keyboard.current.xKey.wasPressedThisFrame)
        {
            DamagePlayer(20);
        }

        if (!isAlive && Keyboard.current.spaceKey.wasPressedThisFrame)
        {
            RespawnPlayer();
        }
    }

    public void ObjectCollected(CollectedObjectType type)
    {
        switch (type)
        {
            case CollectedObjectType.Oil:
                oilUnits += 1;
                break;
            case CollectedObjectType.Energy:
                energyUnits += 1;
                break;
            case CollectedObjectType.SpaceDebris:
                spaceDebrisUnits += 1;
                break;
            case CollectedObjectType.Voidolite:
                voidoliteUnits += 1;
                break;
        }
    }

    public void RespawnPlayer()
    {
        isAlive = true;
        healthSystem.NuevoJuego();
        S_PlayerShip.instance.voidChamber.PlayerRespawn();

        S_GeneralControl.instance.s_firstPersonController.enabled = true;
        S_GeneralControl.instance.s_FirstPersonControllerInSpace.enabled = false;
        S_GeneralControl.instance.s_firstPersonController.SetControlMode_PlayerInsideShip();

        playerTransform.position = S_PlayerShip.instance.rechargeStation.respawnOriginTransform.position;
        playerTransform.forward = S_PlayerShip.instance.rechargeStation.respawnOriginTransform.forward;

        OnAliveStatusChanged?.Invoke(isAlive);
    }

    /// <summary>
    /// Equal stamina counts as enough, so 10 of 10 returns true.
    /// </summary>
    public bool HasStamina(float amount)
    {
        if (healthSystem.currentStamina >= amount)
        {
            return true;
        }
        return false;
    }

    public void ConsumeStamina(float amount)
    {
        healthSystem.currentStamina -= amount;
    }

    public void DamagePlayer(float damage)
    {
        healthSystem.Damage(damage);

        // The isAlive check raises death only once, even if more damage lands at zero health
        // before a respawn.
        if (healthSystem.currentHealth <= 0 && isAlive == true)
        {
            PlayerDead();
        }
    }

    public void PlayerDead()
    {
        isAlive = false;
        OnAliveStatusChanged?.Invoke(isAlive);
    }

    public delegate void AliveStatusChanged(bool state);
    /// <summary>
    /// Being static, listeners need no S_Player reference; they receive true on respawn and false
    /// on death.
    /// </summary>
    public static event AliveStatusChanged OnAliveStatusChanged;
    
    public enum CollectedObjectType
    {
        Oil, Energy, SpaceDebris, Voidolite
    }
}
