/*
 * A player-controlled boy. WASD presses become a direction in which the latest key on each axis
 * wins, and wall raycasts trim the velocity so the boy stops at walls and slides past corners he
 * only clips. Each unstunned frame, ChildUpdate handles E to pick up or drop, scans for a
 * Dog-tagged body to set the catch target and a background volume, handles R to raise the catch
 * event and picks an animation. Stun starts a countdown that freezes movement and all of that,
 * shows a message and drops the carried item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CharacterControllerBoy : CharacterController
{
    /// <summary>
    /// Radius within which a Dog becomes dogObject and R can raise the catch event.
    /// </summary>
    [SerializeField] private float dogCatchRange = 1.5f;
    /// <summary>
    /// Wider radius within which a Dog raises the background volume.
    /// </summary>
    [SerializeField] private float dogScanRange = 5f;

    [SerializeField] private FieldOfView fov;

    [SerializeField] private AudioClip matchesClip;
    [SerializeField] private AudioClip flashLightClip;

    [Header("UI")]
    [SerializeField] private UIPanelBoy panelBoy;

    [Header("Ability - Stun")]
    [SerializeField] private float stunLength = 3;

    [Header("Ability - Catch Dog")]
    [SerializeField] private LayerMask dogScanLayerMask;
    /// <summary>
    /// Set by dogoScan every unstunned frame; null when no Dog is within dogCatchRange.
    /// </summary>
    [SerializeField, ReadOnly] private GameObject dogObject;

    // 退场
    private float stunTimer;

    /// <summary>
    /// Invoked by CatchDog when R is pressed while dogObject is set.
    /// </summary>
    public UnityAction OnChatchDogAction;

    protected override Vector2 ReadMovementInput()
    {
        Vector2 ret = Vector2.zero;

        // up
        if (Input.GetKeyDown(KeyCode.W))
        {
            // GetKeyDown and GetKeyUp fire once per press or release, so each held key enters its
            // list once, in press order.
            verticalInputHistory.Add(KeyCode.W);
        }

        if (Input.GetKeyUp(KeyCode.W))
        {
            verticalInputHistory.Remove(KeyCode.W);
        }

        // down
        if (Input.GetKeyDown(KeyCode.S))
        {
            verticalInputHistory.Add(KeyCode.S);
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            verticalInputHistory.Remove(KeyCode.S);
        }

        // left
        if (Input.GetKeyDown(KeyCode.A))
        {
            horitzontalInputHistory.Add(KeyCode.A);
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            horitzontalInputHistory.Remove(KeyCode.A);
        }

        // right
        if (Input.GetKeyDown(KeyCode.D))
        {
            horitzontalInputHistory.Add(KeyCode.D);
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            horitzontalInputHistory.Remove(KeyCode.D);
        }


        // While stunned the keys are still recorded, so a key released meanwhile is forgotten, but
        // the character stands still.
        if (stunTimer > 0f)
        {
            return Vector2.zero;
        }

        // Only the last-pressed horizontal key counts: holding A then pressing D gives +1, and
        // releasing D goes back to -1.
        if (horitzontalInputHistory.Count > 0)
        {
            if (horitzontalInputHistory[horitzontalInputHistory.Count - 1] == KeyCode.A)
            {
                ret += new Vector2(-1, 0);
            }
            if (horitzontalInputHistory[horitzontalInputHistory.Count - 1] == KeyCode.D)
            {
                ret += new Vector2(1, 0);
            }
        }

        // Both axes can be set at once, giving a diagonal such as (1,1) that Update normalises.
        if (verticalInputHistory.Count > 0)
        {
            if (verticalInputHistory[verticalInputHistory.Count - 1] == KeyCode.W)
            {
                ret += new Vector2(0, 1);
            }
            if (verticalInputHistory[verticalInputHistory.Count - 1] == KeyCode.S)
            {
                ret += new Vector2(0, -1);
            }
        }

        return ret;
    }

    protected override Vector2 FixVelocity(Vector2 velocity)
    {
        float shortest = 0;
        float shortest_y = 0;
        RaycastHit2D rayCast1;
        RaycastHit2D rayCast2;
        RaycastHit2D rayCast3;
        RaycastHit2D rayCast_x1;
        RaycastHit2D rayCast_x2;
        RaycastHit2D rayCast_x3;

        Vector2 x_vel = new Vector2(velocity.x, 0);
        // Three rays along x from the top, middle and bottom of the box, each reaching half the
        // width plus this frame's travel, minus 0.01.
        rayCast1 = Physics2D.Raycast((Vector2)transform.position + new Vector2(0, collisionHeight / 2 - 0.01f), x_vel, (collisionWidth / 2) + Mathf.Abs(velocity.x) * Time.deltaTime - 0.01f, wallLayerMask);
        rayCast2 = Physics2D.Raycast(transform.position, x_vel, (collisionWidth / 2) + Mathf.Abs(velocity.x) * Time.deltaTime - 0.01f, wallLayerMask);
        rayCast3 = Physics2D.Raycast((Vector2)transform.position + new Vector2(0, -collisionHeight / 2 + 0.01f), x_vel, (collisionWidth / 2) + Mathf.Abs(velocity.x) * Time.deltaTime - 0.01f, wallLayerMask);

        // Only the top ray hits, so a corner clips the top edge; a downward push of 1 slides the
        // boy under it. The bottom-only case pushes up.
        if (rayCast1.collider != null && rayCast2.collider == null && rayCast3.collider == null)
        {
            velocity.y -= 1;
        }
        if (rayCast1.collider == null && rayCast2.collider == null && rayCast3.collider != null)
        {
            velocity.y += 1;
        }

        // These rays use velocity.y after the slide push, so that push is also checked against
        // walls.
        Vector2 y_vel = new Vector2(0, velocity.y);
        rayCast_x1 = Physics2D.Raycast((Vector2)transform.position + new Vector2(-collisionWidth / 2 + 0.01f, 0), y_vel, (collisionHeight / 2) + Mathf.Abs(velocity.y) * Time.deltaTime - 0.01f, wallLayerMask);
        rayCast_x2 = Physics2D.Raycast(transform.position, y_vel, (collisionHeight / 2) + Mathf.Abs(velocity.y) * Time.deltaTime - 0.01f, wallLayerMask);
        rayCast_x3 = Physics2D.Raycast((Vector2)transform.position + new Vector2(collisionWidth / 2 - 0.01f, 0), y_vel, (collisionHeight / 2) + Mathf.Abs(velocity.y) * Time.deltaTime - 0.01f, wallLayerMask);

        // Only the left-edge ray hits, so the boy is pushed right past the corner; the right-edge
        // case pushes left.
        if (rayCast_x1.collider != null && rayCast_x2.collider == null && rayCast_x3.collider == null)
        {
            velocity.x += 1;
        }
        if (rayCast_x1.collider == null && rayCast_x2.collider == null && rayCast_x3.collider != null)
        {
            velocity.x -= 1;
        }

        // 横向修正
        shortest = Global.FindShortestHitDistance(new RaycastHit2D[3] { rayCast1, rayCast2, rayCast3 });
        // A hit clamps x so the move ends flush with the wall: width 1, a hit at 0.6 and deltaTime
        // 0.02 give 0.1 / 0.02 = 5 units per second.
        if (shortest >= 0f)
        {
            velocity.x = Mathf.Sign(velocity.x) * ((shortest - collisionWidth / 2) / Time.deltaTime);
        }

        // 竖向修正
        shortest_y = Global.FindShortestHitDistance(new RaycastHit2D[3] { rayCast_x1, rayCast_x2, rayCast_x3 });
        if (shortest_y >= 0f)
        {
            velocity.y = Mathf.Sign(velocity.y) * ((shortest_y - collisionHeight / 2) / Time.deltaTime);
        }

        // Slide pushes can exceed movementSpeed: moving (1,0) with a push of -1 gives length 1.41,
        // scaled back to length 1.
        if (velocity.magnitude > movementSpeed)
        {
            velocity = velocity.normalized * movementSpeed;
        }

        return velocity;
    }

    protected override void ChildUpdate()
    {
        // 退场
        if (stunTimer > 0f)
        {
            // While stunned only the timer runs, so item keys, the dog scan, R and animation
            // changes wait, and the volume keeps its last setting.
            stunTimer -= Time.deltaTime;
            return;
        }

        // E picks up when empty-handed and drops otherwise.
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (carriedItem == null)
            {
                PickUpItem();
            }
            else
            {
                DropDownItem();
            }
        }

        // Runs before the R check so CatchDog sees this frame's dogObject.
        dogoScan();

        if (Input.GetKeyDown(KeyCode.R))
        {
            CatchDog();
        }
        // Both animators play the same left clip; moving right mirrors both sprites with x scale
        // -1.
        if (velocity.x < 0)
        {
            animator1.Play("Boy Run Left");
            animator2.Play("Boy Run Left");
            spriteBoy.transform.localScale = Vector3.one;
            spriteDog.transform.localScale = Vector3.one;
        }
        else if (velocity.x > 0)
        {
            animator1.Play("Boy Run Left");
            animator2.Play("Boy Run Left");
            spriteBoy.transform.localScale = new Vector3(-1, 1, 1);
            spriteDog.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            // With no horizontal motion the scale is left alone, so the last left or right facing
            // stays. Vertical motion still plays the run clip.
            if (velocity.sqrMagnitude < 0.00001f)
            {
                animator1.Play("Boy Idle Left");
                animator2.Play("Boy Idle Left");
            }
            else
            {
                animator1.Play("Boy Run Left");
                animator2.Play("Boy Run Left");
            }
        }
    }

    protected override void PickUpItem()
    {
        if (scannedItem != null)
        {
            // The boy cannot pick up books, mugs, mirrors or glasses.
            if (scannedItem.ItemID == Item.ItemType.Book)
            {
                return;
            }
            if (scannedItem.ItemID == Item.ItemType.Mug)
            {
                return;
            }
            if (scannedItem.ItemID == Item.ItemType.Mirror)
            {
                return;
            }
            if (scannedItem.ItemID == Item.ItemType.Glasses)
            {
                return;
            }
            // Matches and the flashlight play their own clip and message and are then carried; the
            // base pickItemClip is not played here.
            if (scannedItem.ItemID == Item.ItemType.Matches)
            {
                AudioManager.instance?.PlayOneShot(matchesClip);
                panelBoy.ShowTextAnimated("You used matches");
            }
            if (scannedItem.ItemID == Item.ItemType.Flashlight)
            {
                AudioManager.instance?.PlayOneShot(flashLightClip);
                panelBoy.ShowTextAnimated("You used flashlight");
            }

            carriedItem = scannedItem;
            carriedItem.PickUp(gameObject);
            OnPickupItem();
        }
       
    }

    protected override void OnPickupItem()
    {

    }
    
    protected override void OnDropdownItem()
    { }

    private void CatchDog()
    {
        if (dogObject != null)
        {
            OnChatchDogAction?.Invoke();
        }
    }

    private void dogoScan()
    {
        // A first overlap at catch range picks the first Dog-tagged body found as dogObject.
        Collider2D[] nearDoggo = Physics2D.OverlapCircleAll(transform.position, dogCatchRange, dogScanLayerMask);

        bool scanDog = false;

        foreach (Collider2D doggo in nearDoggo)
        {
            if (doggo.attachedRigidbody.tag.Equals("Dog"))
            {
                scanDog = true;
                dogObject = doggo.attachedRigidbody.gameObject;
                break;
            }
        }

        if (!scanDog)
        {
            dogObject = null;
        }

        // A second overlap at the wider scan range only decides the volume.
        Collider2D[] nearDoggoWarning = Physics2D.OverlapCircleAll(transform.position, dogScanRange, dogScanLayerMask);

        bool scanDogWarning = false;

        foreach (Collider2D doggo in nearDoggoWarning)
        {
            if (doggo.attachedRigidbody.tag.Equals("Dog"))
            {
                scanDogWarning = true;
                break;
            }
        }

        if (scanDogWarning)
        {
            // Volume target 1 while any Dog is within dogScanRange, and 0 otherwise.
            AudioManager.instance?.SetVolume1Animated(1f);
            return;
        }

        AudioManager.instance?.SetVolume1Animated(0f);
        return;
    }

    public void Stun()
    {
        panelBoy.ShowTextAnimated("You are scared by Lost");
        // Setting the timer to stunLength restarts a running stun rather than adding to it.
        stunTimer = stunLength;

        // Drops any carried item; DropDownItem returns at once when nothing is carried.
        DropDownItem();
    }
}
