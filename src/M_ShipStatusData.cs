using UnityEngine;

/// <summary>
/// The ship's status, set to Alert when a module breaks.
/// </summary>
public class M_ShipStatusData : ScriptableObject
{
    public enum Status
    {
        Normal,
        Alert
    }

    public Status myStatus = Status.Normal;

    public void SetStatus_Override(Status newStatus)
    {
        myStatus = newStatus;
    }
}
