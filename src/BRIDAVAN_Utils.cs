using UnityEngine;

public static class BRIDAVAN_Utils
{
    /// <summary>
    /// Destroys every child of the transform; the transform itself stays.
    /// </summary>
    public static void DestroyAllMyChilds(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }
}
