/*
 * Runs one round of the game scene by starting the layered audio and then waiting for one of two
 * endings. Catching the dog through the boy's event gives the boy's ending, while any three
 * furniture interactions give the dog's ending. Once either ending has played, isEnded blocks the
 * other one, and pressing Return loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagerGame : MonoBehaviour
{
    [SerializeField] AudioClip baseClip;
    [SerializeField] AudioClip visionClip;
    [SerializeField] AudioClip itemClip;
    [SerializeField] AudioClip boyWinClip;
    [SerializeField] AudioClip dogWinClip;

    [Space]
    [SerializeField] UIPanelDog panelDog;
    [SerializeField] UIPanelEnding boyWin;
    [SerializeField] UIPanelEnding dogWin;

    [Space]
    [SerializeField] CharacterControllerBoy ccb;
    [SerializeField] Furniture furnitureBed;
    [SerializeField] Furniture furnitureTable;
    [SerializeField] Furniture furnitureChair;
    [SerializeField] Furniture furnitureMakeupTable;

    bool isEnded = false;
    /// <summary>
    /// Counts handler calls, not distinct pieces of furniture, so every event raised adds one.
    /// </summary>
    int finishedQuest = 0;

    void Start()
    {
        isEnded = false;
        finishedQuest = 0;

        ccb.OnChatchDogAction += onCatchDog;
        furnitureBed.OnInteractionAction += onFinishGlassesQuest;
        furnitureTable.OnInteractionAction += onFinishMugQuest;
        furnitureChair.OnInteractionAction += onFinishBookQuest;
        furnitureMakeupTable.OnInteractionAction += onFinishMirrorQuest;

        // The ?. skips the call when no AudioManager exists, so the scene still runs without
        // sound.
        AudioManager.instance?.PlayCrossAudio(baseClip, visionClip, itemClip);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) && isEnded)
        {
            SceneManager.LoadScene("Menu");
        }
    }

    void ending1()
    {
        // Only the first ending to fire plays; e.g. a catch after three quests returns here.
        if (isEnded)
        {
            return;
        }

        isEnded = true;
        AudioManager.instance?.StopCrossAudio();
        // The win clip plays as a one-shot on the same generic source that StopCrossAudio just
        // stopped.
        AudioManager.instance?.PlayOneShot(boyWinClip);
        boyWin.Toggle(true);
        boyWin.Play();
    }

    void ending2()
    {
        if (isEnded)
        {
            return;
        }

        isEnded = true;
        AudioManager.instance?.StopCrossAudio();
        AudioManager.instance?.PlayOneShot(dogWinClip);
        dogWin.Toggle(true);
        dogWin.Play();
    }

    void onCatchDog()
    {
        ending1();
    }

    void onFinishGlassesQuest()
    {
        finishedQuest++;
        panelDog.SetGlassesQuestTextColor(Color.green);
        // E.g. glasses, mug and book bring the count to 3 and trigger ending2; a fourth quest
        // brings it to 4, but ending2 returns early.
        if(finishedQuest >= 3)
        {
            ending2();
        }
    }

    void onFinishMugQuest()
    {
        finishedQuest++;
        panelDog.SetMugQuestTextColor(Color.green);
        if (finishedQuest >= 3)
        {
            ending2();
        }
    }

    void onFinishMirrorQuest()
    {
        finishedQuest++;
        panelDog.SetMirrorQuestTextColor(Color.green);
        if (finishedQuest >= 3)
        {
            ending2();
        }
    }

    void onFinishBookQuest()
    {
        finishedQuest++;
        panelDog.SetBookQuestTextColor(Color.green);
        if (finishedQuest >= 3)
        {
            ending2();
        }
    }
}
