/*
 * Shows or hides a CanvasGroup by setting alpha and interactable from the player's alive status.
 * With displayWhenAlive on it shows while the player is alive; with it off it shows only while the
 * player is dead.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class S_UIPlayer_DisplayCanvasGroupAliveStatus : MonoBehaviour
{
    CanvasGroup myCanvasGroup;

    public bool displayWhenAlive = true;

    void Start()
    {
        if (myCanvasGroup == null)
        {
            myCanvasGroup = GetComponent<CanvasGroup>();
        }

        // The event is static, so the handler is removed in OnDestroy. The current status is
        // applied at once rather than waiting for the event.
        S_Player.OnAliveStatusChanged += AliveStatusChanged;
        AliveStatusChanged(S_GeneralControl.instance.player.isAlive);
    }

    private void OnDestroy()
    {
        S_Player.OnAliveStatusChanged -= AliveStatusChanged;
    }

    void AliveStatusChanged(bool newState)
    {
        if (myCanvasGroup == null)
        {
            myCanvasGroup = GetComponent<CanvasGroup>();
        }

        //Is Alive
        if (newState == true)
        {
            if (displayWhenAlive == true)
            {
                DisplayCanvas();
            }
            else
            {
                HideCanvas();
            }
        }
        else
        {
            if (displayWhenAlive == true)
            {
                HideCanvas();
            }
            else
            {
                DisplayCanvas();
            }
        }
    }

    void DisplayCanvas()
    {
        myCanvasGroup.alpha = 1f;
        myCanvasGroup.interactable = true;
    }

    void HideCanvas()
    {
        myCanvasGroup.alpha = 0f;
        myCanvasGroup.interactable = false;
    }
}
