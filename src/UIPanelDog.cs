/*
 * Dog player's panel: other code colours the four quest labels, and ShowTextAnimated sets a notice
 * at full alpha that Update then fades out over Length seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDog : MonoBehaviour
{
    [SerializeField] GameObject content;
    [SerializeField] CanvasGroup canvasGroup;

    [Space]
    [SerializeField] Text glassesQuestText;
    [SerializeField] Text mugQuestText;
    [SerializeField] Text mirrorQuestText;
    [SerializeField] Text bookQuestText;

    [Space]
    [SerializeField] Text notificationText;

    float Length = 3.0f;
    float timer;

    private void Update()
    {
        if(timer > 0)
        {
            timer -= Time.deltaTime;
            // Alpha falls linearly from 1 to 0 over 3 s, about 0.0067 per 0.02 s frame; the fade
            // stops once timer reaches 0 or just below it.
            notificationText.color = Global.SetAlpha(notificationText.color, timer / Length);
        }
    }

    /// <summary>
    /// Calling again restarts the fade from full alpha with the new text.
    /// </summary>
    public void ShowTextAnimated(string s)
    {
        timer = Length;
        notificationText.text = s;
        notificationText.color = Global.SetAlpha(notificationText.color, 1);
    }

    public void SetGlassesQuestTextColor(Color c)
    {
        glassesQuestText.color = c;
    }

    public void SetMugQuestTextColor(Color c)
    {
        mugQuestText.color = c;
    }

    public void SetMirrorQuestTextColor(Color c)
    {
        mirrorQuestText.color = c;
    }

    public void SetBookQuestTextColor(Color c)
    {
        bookQuestText.color = c;
    }
}
