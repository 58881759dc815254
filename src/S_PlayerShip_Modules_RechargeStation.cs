/*
 * Holds a respawnOriginTransform reference; Start and Update are empty.
 */
using UnityEngine;

public class S_PlayerShip_Modules_RechargeStation : MonoBehaviour
{
    public Transform respawnOriginTransform;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
