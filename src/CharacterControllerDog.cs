/*
 * Controls the dog character: it turns arrow keys into a movement direction, fits velocity against
 * walls, looks for furniture straight ahead, and runs the item, bark and sprint abilities along
 * with the sprite animation. It overrides ReadMovementInput, FixVelocity and ChildUpdate from the
 * CharacterController base class. ChildUpdate refreshes scannedFurniture before it reads the Slash
 * key, so a carried item goes to whatever furniture is in front this frame. The sprint coroutine
 * raises movementSpeed for a while, and FixVelocity clamps to that speed. ChildUpdate counts down
 * barkTimer and sprintTimer every frame, and the abilities refuse to run while their timer is
 * above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterControllerDog : CharacterController
{
    #region SerializeField
    [Header("UI")]
    [SerializeField] private AudioClip clipOnCooldown;
    [SerializeField] private UIPanelDog panelDog;
    [Header("Furniture Scan")]
    [SerializeField] private LayerMask furnitureLayerMask;
    [SerializeField] private float furnitureScanLength = 1f;
    /// <summary>
    /// Set by the facing ray in ChildUpdate and cleared when the ray hits nothing; a hit on an
    /// object without a Furniture component leaves the previous value in place.
    /// </summary>
    private Furniture scannedFurniture;
    [SerializeField] private AudioClip furnitureClip;
    [Header("Ability Bark")]
    [SerializeField] private AudioClip clipBark;
    [SerializeField] private float barkCooldown = 10f;
    [SerializeField] private LayerMask affectLayerMaks;
    [SerializeField] private float barkRange = 10f;
    /// <summary>
    /// Seconds left before Bark works again; Bark sets it to barkCooldown and ChildUpdate counts it
    /// down.
    /// </summary>
    [SerializeField][ReadOnly] private float barkTimer;
    [Header("Ability Sprint")]
    [SerializeField] private AudioClip sprintStart;
    [SerializeField] private AudioClip sprintEnd;
    [SerializeField] private float sprintMovmentSpeed = 7f;
    [SerializeField] private float sprintLength = 5f;
    [SerializeField] private float sprintCooldown = 10f;
    [SerializeField][ReadOnly] private bool isSprint;
    /// <summary>
    /// Set to sprintCooldown when a sprint starts, so the cooldown runs alongside the sprint: with
    /// 5 s length and 10 s cooldown, the next sprint is possible 5 s after the boost ends.
    /// </summary>
    [SerializeField][ReadOnly] private float sprintTimer;
    #endregion
    #region Override Functions
    /// <summary>
    /// Each axis keeps its held keys in press order, and only the newest one counts. Holding Up and
    /// then pressing Down gives [Up, Down] and y = -1; releasing Down leaves [Up] and y = +1 again.
    /// </summary>
    protected override Vector2 ReadMovementInput()
    {
        Vector2 result = Vector2.zero;

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            verticalInputHistory.Add(KeyCode.UpArrow);
        }
        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            verticalInputHistory.Remove(KeyCode.UpArrow);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            verticalInputHistory.Add(KeyCode.DownArrow);
        }
        if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            verticalInputHistory.Remove(KeyCode.DownArrow);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            horitzontalInputHistory.Add(KeyCode.LeftArrow);
        }
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            horitzontalInputHistory.Remove(KeyCode.LeftArrow);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            horitzontalInputHistory.Add(KeyCode.RightArrow);
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            horitzontalInputHistory.Remove(KeyCode.RightArrow);
        }

        // Because only the last entry is read, each component of the result is -1, 0 or 1, and a
        // diagonal comes out as (±1, ±1).
        if (verticalInputHistory.Count > 0)
        {
            if (verticalInputHistory[verticalInputHistory.Count - 1] == KeyCode.UpArrow)
            {
                result += new Vector2(0, 1);
            }
            if (verticalInputHistory[verticalInputHistory.Count - 1] == KeyCode.DownArrow)
            {
                result += new Vector2(0, -1);
            }
        }

        if (horitzontalInputHistory.Count > 0)
        {
            if (horitzontalInputHistory[horitzontalInputHistory.Count - 1] == KeyCode.LeftArrow)
            {
                result += new Vector2(-1, 0);
            }
            if (horitzontalInputHistory[horitzontalInputHistory.Count - 1] == KeyCode.RightArrow)
            {
                result += new Vector2(1, 0);
            }
        }
        return result;
    }
    /// <summary>
    /// For each axis, three rays start at the two edges (inset by 0.01) and the centre and point
    /// along the motion; each reaches half the body size plus this frame's travel.
    /// </summary>
    protected override Vector2 FixVelocity(Vector2 velocity)
    {
        float XDistance = 0;
        float YDistance = 0;

        RaycastHit2D TopX = Physics2D.Raycast(transform.position + new Vector3(0, collisionHeight / 2 - 0.01f, 0), new Vector2(velocity.x, 0), collisionWidth / 2f + Mathf.Abs(velocity.x) * Time.deltaTime - 0.01f, wallLayerMask);
        RaycastHit2D MidX = Physics2D.Raycast(transform.position, new Vector2(velocity.x, 0), collisionWidth / 2f + Mathf.Abs(velocity.x) * Time.deltaTime - 0.01f, wallLayerMask);
        RaycastHit2D BotX = Physics2D.Raycast(transform.position + new Vector3(0, -collisionHeight / 2 + 0.01f, 0), new Vector2(velocity.x, 0), collisionWidth / 2f + Mathf.Abs(velocity.x) * Time.deltaTime - 0.01f, wallLayerMask);

        // Only the top ray hits, so the body is catching a corner; lowering velocity.y slides it
        // under. The bottom-only case below raises it.
        if (TopX.collider != null && MidX.collider == null && BotX.collider == null)
        {
            velocity.y--;
        }
        if (TopX.collider == null && MidX.collider == null && BotX.collider != null)
        {
            velocity.y++;
        }

        // BlockY
        RaycastHit2D LeftY = Physics2D.Raycast(transform.position + new Vector3(-collisionWidth / 2 + 0.01f, 0, 0), new Vector2(0, velocity.y), collisionHeight / 2f + Mathf.Abs(velocity.y) * Time.deltaTime - 0.01f, wallLayerMask);
        RaycastHit2D MidY = Physics2D.Raycast(transform.position, new Vector2(0, velocity.y), collisionHeight / 2f + Mathf.Abs(velocity.y) * Time.deltaTime - 0.01f, wallLayerMask);
        RaycastHit2D RightY = Physics2D.Raycast(transform.position + new Vector3(collisionWidth / 2 - 0.01f, 0, 0), new Vector2(0, velocity.y), collisionHeight / 2f + Mathf.Abs(velocity.y) * Time.deltaTime - 0.01f, wallLayerMask);

        // The same corner slide on the vertical axis: a hit on the left ray alone moves right, a
        // hit on the right ray alone moves left.
        if (LeftY.collider != null && MidY.collider == null && RightY.collider == null)
        {
            velocity.x++;
        }
        if (LeftY.collider == null && MidY.collider == null && RightY.collider != null)
        {
            velocity.x--;
        }

        // A negative result skips the adjustment, so only an actual hit limits movement on this
        // axis.
        XDistance = Global.FindShortestHitDistance(new RaycastHit2D[] { TopX, MidX, BotX });
        if (XDistance >= 0)
        {
            // Sets the speed so this frame ends flush with the wall. Example: hit at 0.6, half
            // width 0.5 and deltaTime 0.02 give 0.1 / 0.02 = 5 toward the wall.
            velocity.x = Mathf.Sign(velocity.x) * (XDistance - (collisionWidth / 2)) / Time.deltaTime;
        }

        YDistance = Global.FindShortestHitDistance(new RaycastHit2D[] { LeftY, MidY, RightY });
        if (YDistance >= 0)
        {
            velocity.y = Mathf.Sign(velocity.y) * (YDistance - (collisionHeight / 2)) / Time.deltaTime;
        }

        // Diagonal input and the corner nudges can push the speed over the limit, so it is clamped
        // to movementSpeed, which is higher during a sprint.
        if (velocity.magnitude > movementSpeed)
        {
            velocity = velocity.normalized * movementSpeed;
        }

        return velocity;
    }
    protected override void ChildUpdate()
    {
        // The furniture probe follows targetFacingAngle, so it checks what the dog is facing, not
        // the direction it is moving.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Global.DegreeToVector(targetFacingAngle), furnitureScanLength, furnitureLayerMask);
        if(hit.collider != null)
        {
            Furniture furniture = hit.rigidbody.GetComponent<Furniture>();
            if (furniture != null)
            {
                scannedFurniture = furniture;
            }
        }
        else
        {
            scannedFurniture = null;
        }

        // With empty paws Slash picks up an item. When carrying, a successful Interact consumes
        // the item instead of dropping it; without furniture, or if Interact refuses, the item is
        // dropped.
        if (Input.GetKeyDown(KeyCode.Slash))
        {
            if(carriedItem == null)
            {
                PickUpItem();
            }
            else
            {
                if(scannedFurniture != null)
                {
                    if (scannedFurniture.Interact(this, carriedItem))
                    {
                        carriedItem = null;
                        AudioManager.instance?.SetVolume2Animated(0);
                        AudioManager.instance?.PlayOneShot(furnitureClip);
                    }
                    else
                    {
                        DropDownItem();
                    }
                }
                else
                {
                    DropDownItem();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Period))
        {
            Bark();
        }
        // The countdown runs after the key check, so a press in the same frame sees the timer from
        // before this frame's decrement.
        if (barkTimer > 0)
        {
            barkTimer -= Time.deltaTime;
        }

        if (Input.GetKeyDown(KeyCode.Comma))
        {
            Sprint();
        }
        if(sprintTimer > 0)
        {
            sprintTimer -= Time.deltaTime;
        }

        // One left-facing clip serves both directions; facing right mirrors both sprites with a
        // negative x scale.
        if(velocity.x < 0)
        {
            animator1.Play("Dog Run Left");
            animator2.Play("Dog Run Left");
            spriteBoy.transform.localScale = Vector3.one;
            spriteDog.transform.localScale = Vector3.one;
            return;
        }
        else if(velocity.x > 0)
        {
            animator1.Play("Dog Run Left");
            animator2.Play("Dog Run Left");
            spriteBoy.transform.localScale = new Vector3(-1, 1, 1);
            spriteDog.transform.localScale = new Vector3(-1, 1, 1);
            return;
        }
        else
        {
            // Pure vertical movement skips this idle branch and falls through to the run clip
            // below, keeping the last horizontal scale.
            if (velocity.sqrMagnitude < 1e-05f)
            {
                animator1.Play("Dog Idle Left");
                animator2.Play("Dog Idle Left");
                return;
            }
        }

        animator1.Play("Dog Run Left");
        animator2.Play("Dog Run Left");
    }
    #endregion

    #region Dog Abilities
    /// <summary>
    /// The cooldown message also plays a sound, which Bark does not. Since sprintTimer starts at
    /// sprintCooldown, the isSprint check only matters when sprintLength is longer than
    /// sprintCooldown.
    /// </summary>
    private void Sprint()
    {
        if (sprintTimer > 0)
        {
            AudioManager.instance?.PlayOneShot(clipOnCooldown);
            panelDog.ShowTextAnimated(string.Format("Sprint cooldown {0:0.0}", sprintTimer));
            return;
        }

        if (isSprint)
        {
            return;
        }

        StartCoroutine(sprintCoroutine());
    }
    private IEnumerator sprintCoroutine()
    {
        AudioManager.instance?.PlayOneShot(sprintStart);
        panelDog.ShowTextAnimated("Your movement speed has increased \n for a short period time");
        // The speed captured here is restored when the sprint ends, overwriting any change made to
        // movementSpeed during the sprint.
        float normalSpeed = movementSpeed;
        movementSpeed = sprintMovmentSpeed;
        isSprint = true;
        sprintTimer = sprintCooldown;
        yield return new WaitForSeconds(sprintLength);
        AudioManager.instance?.PlayOneShot(sprintEnd);
        movementSpeed = normalSpeed;
        isSprint = false;
    }
    private void Bark()
    {
        if (barkTimer > 0)
        {
            panelDog.ShowTextAnimated(string.Format("Bar cooldown {0:0.0}", barkTimer));
            return;
        }

        // Every collider on affectLayerMaks within barkRange is checked. A Boy body with several
        // colliders in range gets Stun once per collider.
        Collider2D[] barkTargets = Physics2D.OverlapCircleAll(transform.position, barkRange, affectLayerMaks);
        foreach (Collider2D barkTarget in barkTargets)
        {
            if (barkTarget.attachedRigidbody.tag.Equals("Boy"))
            {
                CharacterControllerBoy boy = barkTarget.attachedRigidbody.gameObject.GetComponent<CharacterControllerBoy>();
                if (boy != null)
                {
                    boy.Stun();
                    continue;
                }
                Debug.Log("The World!");
            }
        }
        // The cooldown and sound happen even when no Boy was in range.
        barkTimer = barkCooldown;
        AudioManager.instance?.PlayOneShot(clipBark);
    }
    #endregion
}
