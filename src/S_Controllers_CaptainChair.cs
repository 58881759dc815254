/*
 * Detects the player inside the captain chair's trigger and lets the F key switch between
 * first-person and ship control, showing the matching prompt.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class S_Controllers_CaptainChair : MonoBehaviour
{
    public bool nearCaptainChair;
    /// <summary>
    /// Each physics trigger stay resets this to 0.25 seconds, and Update counts it down in unscaled
    /// time, so the chair stays counted as near for a short time after contact ends.
    /// </summary>
    float triggerCounter;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Both prompts are hidden every frame and turned back on below only while near, so leaving
        // the trigger clears them within 0.25 seconds.
        S_GeneralControl.instance.indicator_CanChangeToShip.SetActive(false);
        S_GeneralControl.instance.indicator_CanChangeToPlayer.SetActive(false);

        if(triggerCounter > 0)
        {
            nearCaptainChair = true;
            triggerCounter -= Time.unscaledDeltaTime;

            // Both first-person modes offer the switch to the ship, and only Ship mode offers the
            // switch back.
            if(S_GeneralControl.instance.currentControlMode != S_GeneralControl.CurrentControlMode.Ship)
            {
                if(Keyboard.current.fKey.wasPressedThisFrame)
                {
                    S_GeneralControl.instance.ChangeController_PlayerToShip();
                }

                S_GeneralControl.instance.indicator_CanChangeToShip.SetActive(true);
            }else
            {
                S_GeneralControl.instance.indicator_CanChangeToPlayer.SetActive(true);

                if (Keyboard.current.fKey.wasPressedThisFrame)
                {
                    S_GeneralControl.instance.ChangeController_ShipToPlayer();
                }
            }
        }else
        {
            nearCaptainChair = false;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        triggerCounter = 0.25f;
    }

}
