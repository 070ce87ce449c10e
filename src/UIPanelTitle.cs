/*
 * Sets the title panel's CanvasGroup alpha; SceneManagerMenu fades it out.
 */
using UnityEngine;

public class UIPanelTitle : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] CanvasGroup canvasGroup;

    public void SetAlpha(float a)
    {
        canvasGroup.alpha = a;
    }
}
