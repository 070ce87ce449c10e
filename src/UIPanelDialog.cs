/*
 * Reveals a dialog line character by character in Update over a given number of seconds, while
 * ClearText and Toggle control the text and the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDialog : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] GameObject content;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] Text speakerText;
    [SerializeField] Text dialogText;

    [Space]
    [SerializeField] [ReadOnly] bool isAnimating;
    float length;
    float ratio;
    string dialog;
    float lengthTimer;

    private void Update()
    {
        if(isAnimating)
        {
            ratio = 1.0f - (lengthTimer / length);
            // E.g. a 20-character line over 2 seconds with 1.5 left gives a ratio of 0.25 and
            // shows 5 characters; the first frame shows none.
            dialogText.text = dialog.Substring(0, Mathf.CeilToInt(dialog.Length * ratio));

            // The decrement comes after the substring, so the ratio stays below 1 until the full
            // text is set below.
            lengthTimer -= Time.deltaTime;
            if(lengthTimer <= 0)
            {
                isAnimating = false;
                dialogText.text = dialog;
            }
        }
    }

    public void ClearText()
    {
        speakerText.text = "";
        dialogText.text = "";
    }

    public void Toggle(bool t)
    {
        content.SetActive(t);
    }

    public void ShowDialogAnimated(string speaker, string d, float l)
    {
        if(d == null)
        {
            return;
        }
        
        speakerText.text = speaker;

        dialog = d;
        isAnimating = true;
        length = l;
        lengthTimer = l;
    }
}
