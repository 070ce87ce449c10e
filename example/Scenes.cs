// The host's part: builds the Menu and Game scenes in code from the project's own classes, with the
// values the editor's inspector would hold. There is no art; every clip is a blank placeholder.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each number serves both as a GameObject layer and as a bit position in masks, e.g. 1 &lt;&lt;
/// Wall is 256 and 1 &lt;&lt; Item is 4096.
/// </summary>
public static class Layers
{
    public const int Wall = 8, Boy = 9, Dog = 10, Furniture = 11, Item = 12;
}

/// <summary>
/// Registers the two scenes with the engine; the fields keep what the screen shows of the last build.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set by BuildMenu; the host reads this canvas group's alpha and the dialog's active state,
    /// speaker and line while Menu is shown.
    /// </summary>
    public static CanvasGroup title;
    public static GameObject dialog;
    public static Text speaker, line;
    public static GameObject car;

    /// <summary>
    /// Set by BuildGame and left pointing at the last build's objects after the scene changes.
    /// </summary>
    public static LevelGenerator level;
    public static BoxCollider2D[] walls;
    public static CharacterControllerBoy boy;
    public static CharacterControllerDog dog;
    public static Animator boyAnimator, dogAnimator;
    public static MeshRenderer light;
    public static MeshFilter lightMesh;
    public static Text boyNotice, dogNotice;
    /// <summary>Glasses, mug, mirror, book.</summary>
    public static Text[] quests;
    /// <summary>Matches, flashlight, book, mug, mirror, glasses.</summary>
    public static Item[] items;
    /// <summary>Chair, table, makeup table, bed.</summary>
    public static Furniture[] furniture;
    /// <summary>
    /// Transforms of the camera objects, the boy's first and the dog's second.
    /// </summary>
    public static Transform[] cameras;
    /// <summary>Boy's ending, dog's ending.</summary>
    public static GameObject[] endings;
    /// <summary>
    /// Canvas groups of the ending panels, in the same order as endings.
    /// </summary>
    public static CanvasGroup[] endingGroups;

    /// <summary>
    /// Builders are looked up by name when a scene loads, so this must run before the first
    /// LoadScene is acted on.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("Game", BuildGame);
    }

    /// <summary>
    /// Every field name passed to Inspector.Set must match a field on the target as written, or Set
    /// throws MissingFieldException.
    /// </summary>
    static void BuildMenu()
    {
        GameObject audio = Make("AudioManager");
        Inspector.Set(audio.AddComponent<AudioManager>(), ("sourceGeneric", audio.AddComponent<AudioSource>()),
            ("sourceCrossPlay1", audio.AddComponent<AudioSource>()), ("sourceCrossPlay2", audio.AddComponent<AudioSource>()));
        Make("GameManager").AddComponent<GameManager>();

        // The title content stays visible while the dialog content starts inactive.
        UIPanelTitle panelTitle = Panel<UIPanelTitle>("Title", Make("Title content"));
        title = panelTitle.GetComponent<CanvasGroup>();
        dialog = Hidden("Dialog content");
        speaker = Label("Speaker");
        line = Label("Dialog text");
        UIPanelDialog panelDialog = Panel<UIPanelDialog>("Dialog", dialog, ("speakerText", speaker), ("dialogText", line));

        // The car object carries both the animator and the driving source handed to
        // SceneManagerMenu.
        car = Make("Car");
        AudioSource driving = car.AddComponent<AudioSource>();
        driving.clip = new AudioClip("drivingClip");
        // Each Clip pair names a field and gives it a blank clip with that same name, so printed
        // clip names match the fields.
        Inspector.Set(Make("SceneManagerMenu").AddComponent<SceneManagerMenu>(), ("panelDialog", panelDialog),
            ("panelTitle", panelTitle), ("animator", car.AddComponent<Animator>()), Clip("menuClip"),
            Clip("startGameClip"), Clip("barkClip"), Clip("sprintClip"), ("drvingAudio", driving));
    }

    /// <summary>
    /// A house of 16 by 10 cells: the boy and his lights in the lower left, the dog on the right, the
    /// furniture along the top wall with each quest item three cells below its piece.
    /// </summary>
    static void BuildGame()
    {
        // The colliders are kept in Top, Bottom, Left, Right order and handed out by index; half
        // sizes 8 and 5 make the 16 by 10 house.
        walls = new[] { "Top", "Bottom", "Left", "Right" }.Select(side => Make(side + " wall", layer: Layers.Wall).AddComponent<BoxCollider2D>()).ToArray();
        level = Inspector.Set(Make("Level").AddComponent<LevelGenerator>(), ("topCollider", walls[0]), ("botCollider", walls[1]),
            ("leftCollider", walls[2]), ("rightCollider", walls[3]), ("halfWidth", 8), ("halfHeight", 5));

        // The pieces stand at y 3.5 with x -2.5, 0.5, 3.5 and 6.5; SceneManagerGame takes them by
        // index below, so the bed must stay at 3.
        furniture = new[] { Piece<FurnitureChair>(Furniture.ID.Chair, -2.5f), Piece<FurnitureTable>(Furniture.ID.Table, 0.5f),
            Piece<FurnitureMakeupTable>(Furniture.ID.Makeup_Table, 3.5f), Piece<FurnitureBed>(Furniture.ID.Bed, 6.5f) };
        // Matches and flashlight lie near the boy's start; each other item sits at y 0.5 under its
        // piece's x, e.g. the glasses at 6.5 below the bed.
        items = new[] { Thing<ItemMatches>(Item.ItemType.Matches, -6.5f, -2.5f), Thing<ItemFlashlight>(Item.ItemType.Flashlight, -5.5f, -1.5f),
            Thing<ItemBook>(Item.ItemType.Book, -2.5f, 0.5f), Thing<ItemMug>(Item.ItemType.Mug, 0.5f, 0.5f),
            Thing<ItemMirror>(Item.ItemType.Mirror, 3.5f, 0.5f), Thing<ItemGlasses>(Item.ItemType.Glasses, 6.5f, 0.5f) };

        // Notices start empty; the panels write and fade them later.
        boyNotice = Label("");
        UIPanelBoy panelBoy = Panel<UIPanelBoy>("Boy panel", Make("Boy panel content"), ("objectiveFindDog", Label("Find Lost")),
            ("notificationText", boyNotice));
        // The boy starts at (-5.5, -2.5) on the Boy layer with the Boy tag.
        GameObject boyObject = Make("Boy", -5.5f, -2.5f, Layers.Boy, "Boy");
        // The renderer and mesh filter sit on the boy's own object; the host reads the light's
        // reach and state from these two.
        light = boyObject.AddComponent<MeshRenderer>();
        lightMesh = boyObject.AddComponent<MeshFilter>();
        // The dog scan mask holds only the Dog layer, 1 << 10 = 1024.
        boy = Character<CharacterControllerBoy>(boyObject, out boyAnimator, ("panelBoy", panelBoy), Clip("matchesClip"),
            Clip("flashLightClip"), ("dogScanLayerMask", (LayerMask)(1 << Layers.Dog)));
        // The field of view's blocking mask holds only walls (256), whereas Character gives
        // movement a mask of walls and furniture.
        Inspector.Set(boy, ("fov", Inspector.Set(boyObject.AddComponent<FieldOfView>(), ("blockingLayerMask", (LayerMask)(1 << Layers.Wall)),
            ("EdgeIteration", 4), ("meshFilter", lightMesh), ("meshRenderer", light))));

        dogNotice = Label("");
        // Label order glasses, mug, mirror, book matches the dog panel fields they are assigned
        // to.
        quests = new[] { Label("Glasses on the bed"), Label("Mug on the table"), Label("Mirror on the makeup table"), Label("Book on the chair") };
        UIPanelDog panelDog = Panel<UIPanelDog>("Dog panel", Make("Dog panel content"), ("glassesQuestText", quests[0]),
            ("mugQuestText", quests[1]), ("mirrorQuestText", quests[2]), ("bookQuestText", quests[3]), ("notificationText", dogNotice));
        // The dog starts at (6.5, -0.5); its affect mask holds only the Boy layer, 512.
        dog = Character<CharacterControllerDog>(Make("Dog", 6.5f, -0.5f, Layers.Dog, "Dog"), out dogAnimator, Clip("clipOnCooldown"),
            ("panelDog", panelDog), ("furnitureLayerMask", (LayerMask)(1 << Layers.Furniture)), Clip("furnitureClip"), Clip("clipBark"),
            ("affectLayerMaks", (LayerMask)(1 << Layers.Boy)), Clip("sprintStart"), Clip("sprintEnd"));

        // One camera per character, each following its target's transform and named after it.
        cameras = new CharacterController[] { boy, dog }.Select(target => Inspector.Set(Make(target.name + " camera").AddComponent<CameraConroller>(),
            ("followTarget", target.transform)).transform).ToArray();
        // Both ending contents start inactive; the host prints an ending only once its content is
        // active.
        endings = new[] { Hidden("Boy ending content"), Hidden("Dog ending content") };
        // Each panel object takes its content's name.
        UIPanelEnding[] panels = endings.Select(content => Panel<UIPanelEnding>(content.name, content)).ToArray();
        endingGroups = panels.Select(panel => panel.GetComponent<CanvasGroup>()).ToArray();

        Inspector.Set(Make("SceneManagerGame").AddComponent<SceneManagerGame>(), Clip("baseClip"), Clip("visionClip"), Clip("itemClip"),
            Clip("boyWinClip"), Clip("dogWinClip"), ("panelDog", panelDog), ("boyWin", panels[0]), ("dogWin", panels[1]), ("ccb", boy),
            ("furnitureBed", furniture[3]), ("furnitureTable", furniture[1]), ("furnitureChair", furniture[0]),
            ("furnitureMakeupTable", furniture[2]));
    }

    /// <summary>
    /// Defaults give an object at the origin on layer 0, tagged Untagged; z is always 0.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, int layer = 0, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name) { layer = layer, tag = tag };
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>
    /// Made inactive at once, before any frame can wake its components.
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject gameObject = Make(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// The label's object is named after its starting text, so empty labels get empty names.
    /// </summary>
    static Text Label(string text)
    {
        Text label = Make(text).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static (string, object) Clip(string field)
    {
        return (field, new AudioClip(field));
    }

    /// <summary>A one-unit box that rays and circles find, with the rigidbody they report.</summary>
    static BoxCollider2D Body(GameObject gameObject)
    {
        // The rigidbody is added first so the collider has one on its object.
        gameObject.AddComponent<Rigidbody2D>();
        return gameObject.AddComponent<BoxCollider2D>();
    }

    /// <summary>A UI panel on its own object with a canvas group, showing and hiding its content object.</summary>
    static T Panel<T>(string name, GameObject content, params (string, object)[] fields) where T : MonoBehaviour, new()
    {
        GameObject panel = Make(name);
        // content and canvasGroup are appended after the caller's fields, so they are always set,
        // and a caller's own value for either would be overwritten; OnValidate runs once, after
        // all values.
        return Inspector.Set(panel.AddComponent<T>(), fields.Append(("content", content)).Append(("canvasGroup", panel.AddComponent<CanvasGroup>())).ToArray());
    }

    static Furniture Piece<T>(Furniture.ID id, float x) where T : Furniture, new()
    {
        // Every piece sits on the top row at y 3.5, on the Furniture layer, named after its ID.
        GameObject piece = Make(id.ToString(), x, 3.5f, Layers.Furniture);
        Body(piece);
        return Inspector.Set(piece.AddComponent<T>(), ("furnitureID", id));
    }

    static Item Thing<T>(Item.ItemType id, float x, float y) where T : Item, new()
    {
        GameObject thing = Make(id.ToString(), x, y, Layers.Item);
        // The item's collider field receives the box that Body made.
        return Inspector.Set(thing.AddComponent<T>(), ("itemID", id), ("colllider", Body(thing)));
    }

    /// <summary>A character with its body, masks, pick and drop clips, and two sprites each with an animator.</summary>
    static T Character<T>(GameObject body, out Animator animator, params (string, object)[] fields) where T : CharacterController, new()
    {
        // The first sprite's animator is returned through out; the lit sprite gets the second. The
        // wall mask is 1 << 8 | 1 << 11 = 2304, and the caller's fields come before these shared
        // ones.
        Body(body);
        animator = Make(body.name + " sprite").AddComponent<Animator>();
        Animator second = Make(body.name + " sprite lit").AddComponent<Animator>();
        return Inspector.Set(body.AddComponent<T>(), fields.Concat(new (string, object)[] {
            ("wallLayerMask", (LayerMask)(1 << Layers.Wall | 1 << Layers.Furniture)), ("itemLayerMask", (LayerMask)(1 << Layers.Item)),
            Clip("pickItemClip"), Clip("dropItemClip"), ("spriteBoy", animator.transform), ("spriteDog", second.transform),
            ("animator1", animator), ("animator2", second) }).ToArray());
    }
}
