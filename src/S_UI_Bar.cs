/*
 * Shows, hides and fills a UI bar by scaling its RectTransform horizontally.
 */
using UnityEngine;

public class S_UI_Bar : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    public RectTransform rectTransform;

    public void EnableBar()
    {
        gameObject.SetActive(true);
    }

    public void DisableBar()
    {
        gameObject.SetActive(false);
    }

    public void SetValue(float percentage)
    {
        // Only x changes, and y and z keep the stored scale; for example, 0.5 gives half the
        // unscaled width.
        scale.x = percentage;
        rectTransform.localScale = scale;
    }
}
