/*
 * Trigger volume that reports its ship area to S_GeneralControl every frame while something stays
 * inside. The report is held for 0.2 seconds after the last OnTriggerStay.
 */
using UnityEngine;

public class S_PlayerShip_ColliderDetector : MonoBehaviour
{
    public enum ColliderType
    {
        InsideShip,
        VoidChamber,
        Cockpit
    }

    public ColliderType myType = ColliderType.InsideShip;
    public float cooldown = 0f;
    public bool insideCollider = false;

    public MeshCollider myCollider;

    void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("CollideWithPlayer");

        myCollider = GetComponent<MeshCollider>();
        myCollider.isTrigger = true;
    }

    void Update()
    {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;

            insideCollider = true;
            S_GeneralControl.instance.ColliderPlayerDetector(myType);
        }
        else
        {
            insideCollider = false;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Any collider the layer setup lets through refreshes the hold, so reports stop about 0.2
        // seconds after the last contact.
        cooldown = 0.2f;
    }

}
