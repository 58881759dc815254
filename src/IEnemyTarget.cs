using UnityEngine;

/// <summary>
/// Anything a Voidmite can chase and ram: the player floating outside and the ship's weak points.
/// </summary>
public interface IEnemyTarget
{
    bool IsAlive();
    void DealDamage(float damage);
    Vector3 GetPosition();
    Transform GetTransform();
}
