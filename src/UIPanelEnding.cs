using UnityEngine;

/// <summary>
/// An ending screen: Play fades it in from alpha 0 to 1 over Length seconds.
/// </summary>
public class UIPanelEnding : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] CanvasGroup canvasGroup;

    float Length = 3.0f;
    float timer;

    private void Update()
    {
        if(timer > 0)
        {
            timer -= Time.deltaTime;
            canvasGroup.alpha = 1 - timer / Length;
        }
    }

    public void Toggle(bool t)
    {
        content.SetActive(t);
    }

    public void Play()
    {
        timer = Length;
        canvasGroup.alpha = 0;
    }
}
