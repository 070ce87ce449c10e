/*
 * Shows a notification line that fades out over Length seconds after ShowTextAnimated, on a timer
 * that Update counts down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelBoy : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] CanvasGroup canvasGroup;

    [Space]
    [SerializeField] Text objectiveFindDog;

    [Space]
    [SerializeField] Text notificationText;

    float Length = 3.0f;
    float timer;

    private void Update()
    {
        if(timer > 0)
        {
            timer -= Time.deltaTime;
            // The alpha passed is the remaining fraction of Length; e.g. 1.5 seconds after a call
            // it is 0.5.
            notificationText.color = Global.SetAlpha(notificationText.color, timer / Length);
        }
    }

    public void ShowTextAnimated(string s)
    {
        timer = Length;
        notificationText.text = s;
        notificationText.color = Global.SetAlpha(notificationText.color, 1);
    }
}
