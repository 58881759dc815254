/*
 * Lights one tool icon at a time: it subscribes to the weapon system's static tool-change event,
 * shows the current tool at Start and unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_Player_UI_WeaponSystem : MonoBehaviour
{
    public Image[] selectionImageOfTools;

    void Start()
    {
        S_Player_WeaponSystem.OnToolHasChanged += ToolHasChanged;
        ToolHasChanged(S_GeneralControl.instance.player.weaponSystem.currentWeaponToolIndex);
    }

    private void OnDestroy()
    {
        // The event is static, so without this it would keep calling into a destroyed object.
        S_Player_WeaponSystem.OnToolHasChanged -= ToolHasChanged;
    }

    private void ToolHasChanged(int currentTool)
    {
        foreach (var item in selectionImageOfTools)
        {
            item.enabled = false;
        }
        // The index must be within selectionImageOfTools.
        selectionImageOfTools[currentTool].enabled = true;
    }
}
