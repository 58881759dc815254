/*
 * Moves one unit of oil at a time from the player's count into oilToConsume.
 */
using UnityEngine;

public class S_PlayerShip_Modules_OilStation : MonoBehaviour
{
    public int oilToConsume = 0;

    void Start()
    {
        
    }

    public void AddOil()
    {
        S_GeneralControl.instance.player.oilUnits--;

        oilToConsume++;
    }
}
