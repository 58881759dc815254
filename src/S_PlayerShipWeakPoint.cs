/*
 * Enemy target that stands for one ship module, picked by myWeakPointType. IsAlive reports whether
 * that module's health is above zero, and DealDamage forwards hits to it. Enemies aim at this
 * object's own position and transform.
 */
using UnityEngine;

public class S_PlayerShipWeakPoint : MonoBehaviour, IEnemyTarget
{
    public enum WeakPointType
    {
        Detector,
        Generator,
        Thruster
    }
    public WeakPointType myWeakPointType;

    void Start()
    {
    }

    public bool IsAlive()
    {
        switch (myWeakPointType)
        {
            case WeakPointType.Detector:
                return S_PlayerShip.instance.detector.systemHealth > 0f;
            case WeakPointType.Generator:
                return S_PlayerShip.instance.electricGenerator.systemHealth > 0f;
            case WeakPointType.Thruster:
                return S_PlayerShip.instance.thrusters.systemHealth > 0f;
        }

        // Reached only for a value outside the three enum cases, which counts as dead.
        return false;
    }

    public void DealDamage(float damage)
    {
        switch (myWeakPointType)
        {
            case WeakPointType.Detector:
                S_PlayerShip.instance.detector.DealDamage(damage);
                break;

            case WeakPointType.Generator:
                S_PlayerShip.instance.electricGenerator.DealDamage(damage);
                break;

            case WeakPointType.Thruster:
                S_PlayerShip.instance.thrusters.DealDamage(damage);
                break;
        }
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public Transform GetTransform()
    {
        return transform;
    }
}
