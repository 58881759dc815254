/*
 * Marks a deposit point as taking oil or energy from the player.
 */
using UnityEngine;

public class S_Interactables_ResourceDeposit : MonoBehaviour
{
    public enum ResourceType
    {
        Oil,
        Energy
    }
    public ResourceType myType = ResourceType.Oil;
}
