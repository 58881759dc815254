/*
 * Turns a mineable object into a collected item. Mine reports the kind stored in myType to the
 * shared player through S_GeneralControl, then removes the object.
 */
using UnityEngine;

public class M_MineableResource : MonoBehaviour
{
    public enum MineableType {Oil,Energy,Voidolite }    
    public MineableType myType;
    void Start()
    {

    }

    public void Mine()
    {
        // Each enum value maps onto the S_Player.CollectedObjectType of the same name.
        switch (myType)
        {
            case MineableType.Oil:
                S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.Oil);
                break;
            case MineableType.Energy:
                S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.Energy);
                break;
            case MineableType.Voidolite:
                S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.Voidolite); 
                break;  
        }

        // Runs after the switch, so the object is removed once it has been reported.
        Destroy(gameObject);
    }
}
