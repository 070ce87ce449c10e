/*
 * Drives the menu scene. The first Return press runs a scripted intro coroutine that fades out the
 * title, plays timed dialog lines and sound cues, and then loads the Game scene. Any Return
 * pressed after the intro has begun skips straight to the Game scene. The intro uses the shared
 * AudioManager for one-shots and its own driving AudioSource, which it starts and later stops when
 * it deactivates the animator's object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagerMenu : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] UIPanelDialog panelDialog;
    [SerializeField] UIPanelTitle panelTitle;
    [SerializeField] Animator animator;

    [Space]
    [SerializeField] AudioClip menuClip;
    [SerializeField] AudioClip startGameClip;
    [SerializeField] AudioClip barkClip;
    [SerializeField] AudioClip sprintClip;
    [SerializeField] AudioSource drvingAudio;

    private bool isStarted = false;

    public void Start()
    {
        drvingAudio.Play();
        // Uses instance without ?., so an AudioManager must already exist when this Start runs.
        AudioManager.instance.Play(menuClip);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // The isStarted check comes first because startOfGame sets isStarted before its first
            // yield; with the checks swapped, a single press would start the intro and load the
            // Game scene in the same frame.
            if(isStarted)
            {
                SceneManager.LoadScene("Game");
            }

            if (!isStarted)
            {
                StartCoroutine(startOfGame());
            }
        }
    }

    IEnumerator startOfGame()
    {
        isStarted = true;

        // ------------ Start of game ------------
        AudioManager.instance?.PlayOneShot(startGameClip);
        // Alpha falls linearly from 1 to 0 over Duration; e.g. with 0.25 seconds left, the title
        // is at alpha 0.25.
        float Duration = 1.0f;
        float timer = Duration;
        
        while (timer > 0)
        {
            panelTitle.SetAlpha(timer / Duration);
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The loop sets alpha before it decrements the timer, so the last value it writes is still
        // above zero and alpha is forced to 0 here.
        panelTitle.SetAlpha(0.0f);
        
        drvingAudio.Play();
        yield return new WaitForSeconds(1);

        // ------------ Start of dialog ------------
        panelDialog.Toggle(true);
        panelDialog.ClearText();
        // Each wait is longer than the typing time passed as the last argument, so a line finishes
        // revealing and then stays readable; here that is 2 seconds of typing and 2 more of
        // holding.
        panelDialog.ShowDialogAnimated("Found", "Mum, how long until we get to Grandma’s house?", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Mum", "Don’t worry Found, we’re nearly there.", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Dad", "This time we’re going to help clean up the house for her.", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Mum", "Remember, be very careful not to break anything, especially Grandma’s stuff!", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Lost", "Woof!", 0.5f);
        yield return new WaitForSeconds(2);
        panelDialog.ShowDialogAnimated("Dad", "Sounds like Lost understands that!", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Found", "Dad, why do we need to clean up the house for Grandma?", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Dad", "Because Grandma has gone to another world, so she can’t clean up by herself anymore.", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Found", "Where did she go?", 1.5f);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Mum", "To a peaceful place called ‘heaven’", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Found", "Can I go to ‘heaven’ too?", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Dad", "Ha! Yes you will, some day...but not today.", 2);
        yield return new WaitForSeconds(4);
        // The longest line gets 5 seconds to type and 10 seconds in all before the next one
        // replaces it.
        panelDialog.ShowDialogAnimated("", "[Radio] And now for our daily COVID-19 update: we have xxx new cases in the suburban cluster. All local hospitals have run out of ICU beds ...", 5);
        yield return new WaitForSeconds(10);
        panelDialog.ShowDialogAnimated("Mum", "Grandma could have survived that if we had a bed.", 2);
        yield return new WaitForSeconds(4);
        panelDialog.ShowDialogAnimated("Dad", "Yeah, shame it was so hard for hospitals to get funding until now...", 2);
        yield return new WaitForSeconds(4);

        // ------------ Reached ------------
        panelDialog.ShowDialogAnimated("Lost", "Woof...", 0.5f);
        yield return new WaitForSeconds(2);
        drvingAudio.Stop();
        // Deactivating the animator's GameObject hides it and halts its animation just as the
        // driving sound ends.
        animator.gameObject.SetActive(false);
        yield return new WaitForSeconds(2);
        panelDialog.ShowDialogAnimated("Dad", "Alright, we’re here!", 1);
        yield return new WaitForSeconds(3);
        // Clears the finished line; its 1-second animation has already ended, so no Update
        // rewrites it.
        panelDialog.ClearText();
        
        // ------------ Bark ------------
        yield return new WaitForSeconds(2);
        AudioManager.instance?.PlayOneShot(barkClip);
        yield return new WaitForSeconds(1);
        AudioManager.instance?.PlayOneShot(sprintClip);
        yield return new WaitForSeconds(2);

        panelDialog.ShowDialogAnimated("Found", "Lost! Get back here!", 1);
        yield return new WaitForSeconds(3);
        panelDialog.ShowDialogAnimated("Mum", "Alright Found, we’re gonna go get some takeaway for tonight. Keep an eye on Lost for us. Make sure he doesn’t break anything...", 4);
        yield return new WaitForSeconds(6);
        panelDialog.ShowDialogAnimated("Found", "Alright mum!", 1);
        yield return new WaitForSeconds(3);

        // ------------ Start the game ------------
        panelDialog.Toggle(false);
        yield return new WaitForSeconds(1);
        // Loads Game at the end of the intro; a Return press during the intro reaches the same
        // scene earlier through Update.
        SceneManager.LoadScene("Game");
    }
}
