/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class S_PlayerShip_Modules_Mainframe : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
