/*
 * Holds health and stamina, pushes both to UI bars each frame and slowly refills stamina up to
 * maxStamina. NuevoJuego refills both values; Damage lowers health but never below zero.
 */
using UnityEngine;

public class S_Player_HealthSystem : MonoBehaviour
{
    public float maxHealth = 100;
    public float currentHealth = 100;
    public float maxStamina = 100;
    public float currentStamina = 100;

    public S_UI_Bar healthBar;
    public S_UI_Bar staminaBar;

    void Start()
    {
        
    }

    public void NuevoJuego()
    {
        currentHealth = maxHealth;
        currentStamina = maxStamina;
    }

    void Update()
    {
        // The bars get the value divided by 100, so 35 health shows as 0.35.
        healthBar.SetValue(currentHealth / 100f);
        staminaBar.SetValue(currentStamina / 100f);

        if(currentStamina < maxStamina)
        {
            // Refills at 0.35 per second, so getting back 10 stamina takes about 28.6 seconds.
            currentStamina += 0.35f * Time.deltaTime;

            if(currentStamina > maxStamina)
            {
                currentStamina = maxStamina;
            }
        }
    }

    public void Damage(float d)
    {
        currentHealth -= d;
        if (currentHealth < 0)
        {
            currentHealth = 0;
        }
    }
}
