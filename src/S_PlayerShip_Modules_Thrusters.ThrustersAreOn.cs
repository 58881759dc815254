/*
 * Reports the thrusters as working only while the ship has electricity, the module is enabled and
 * health is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class S_PlayerShip_Modules_Thrusters : MonoBehaviour
{
    public bool ThrustersAreOn()
    {
        if(S_PlayerShip.instance.HasElectricity() && moduleEnabled && systemHealth > 0)
            return true;
        else
            return false;
    }

}
