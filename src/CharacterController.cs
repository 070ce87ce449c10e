/*
 * Runs a top-down character each frame in a fixed order: push it out of walls, read a direction
 * from the subclass, turn toward it at a capped rate, move by a subclass-corrected velocity, then
 * update sprites, the item ahead and any carried item. Subclasses plug in through the virtual
 * hooks that Update calls. Items pass from scannedItem, which scanItem refreshes each frame, into
 * carriedItem through PickUpItem. updateItemPosition then keeps a carried item at itemOffset until
 * DropDownItem releases it at a snapped spot.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CharacterController : MonoBehaviour
{
    // ================= 参数 ===================
    [Header("Parameter")]
    [SerializeField] protected float rotationSpeed = 360;

    [SerializeField] protected float movementSpeed = 1;

    /// <summary>
    /// Size of the box probed by the wall raycasts; rays start 0.01 inside its edges and reach its
    /// half extents.
    /// </summary>
    [SerializeField] protected float collisionWidth = 1f;
    [SerializeField] protected float collisionHeight = 1f;

    [Space]
    [SerializeField] protected float spriteHeight = 1f;
    [SerializeField] protected float spriteWidth = 1f;

    /// <summary>
    /// Length of the ray scanItem casts toward targetFacingAngle.
    /// </summary>
    [SerializeField] protected float itemScanLength = 1f;
    /// <summary>
    /// Offset from the character at which a carried item is held each frame.
    /// </summary>
    [SerializeField] protected Vector2 itemOffset = Vector2.zero;

    // ================= 实现变量 ================
    // 移动
    protected List<KeyCode> horitzontalInputHistory = new List<KeyCode>();
    protected List<KeyCode> verticalInputHistory = new List<KeyCode>();

    // ================= DEBUG ===================
    [SerializeField, ReadOnly] protected Vector2 velocity = Vector2.zero;

    [Header("DEBUG")]
    [SerializeField, ReadOnly] protected float facingAngle;     // 实际朝向
    /// <summary>
    /// Changes only on nonzero input, so after keys are released the character keeps turning
    /// toward, and scanning along, the last direction.
    /// </summary>
    [SerializeField, ReadOnly] protected float targetFacingAngle;

    protected Vector2 movementRead;

    // ================== 修改为public的参数 =====================
    public float FacingAngle { get { return facingAngle; } }

    // ================= 物品 ===================
    // ======== Layer
    [Space]
    [SerializeField] protected LayerMask wallLayerMask;

    [Header("Item Scan")]
    [SerializeField] protected LayerMask itemLayerMask;

    [SerializeField] private AudioClip pickItemClip;
    [SerializeField] private AudioClip dropItemClip;

    public Item ScannedItem { get { return scannedItem; } }

    /// <summary>
    /// Rewritten every frame by scanItem, so it is null whenever nothing lies ahead.
    /// </summary>
    protected Item scannedItem;
    protected Item carriedItem;

    // =============== 参考 =================
    [Header("Reference")]
    [SerializeField] protected Transform spriteBoy;
    [SerializeField] protected Transform spriteDog;
    [SerializeField] protected Animator animator1;
    [SerializeField] protected Animator animator2;

    // ================ 方法 =================

    protected virtual void Update()
    {
        // Runs before movement so the character starts the frame outside any wall it overlapped.
        unStuckPlayer();

        movementRead = Vector2.zero;

        // READ
        movementRead = ReadMovementInput();

        // 读取移动， 转向
        if (movementRead != Vector2.zero)
        {
            targetFacingAngle = Global.VectorToDegree(movementRead);
        }

        rotate();

        // Normalising keeps diagonals from being faster: (1,1) becomes length 1, then times
        // movementSpeed.
        velocity = movementRead.normalized * movementSpeed;

        velocity = FixVelocity(velocity);

        transform.Translate(velocity * Time.deltaTime, Space.World);

        fixSpritePosition();

        // Runs after the move and before ChildUpdate, so a pickup in ChildUpdate sees this frame's
        // item, and updateItemPosition then places it in the same frame.
        scanItem();

        ChildUpdate();

        updateItemPosition();
    }

    /// <summary>
    /// 解决卡墙问题
    /// </summary>
    private void unStuckPlayer()
    {
        // 上 左右
        Vector3 upOffset = new Vector3(0, collisionHeight / 2 - 0.01f, 0);
        // Each side is probed by two rays from points 0.01 inside the box edges, so a wall
        // touching only one end of a side is still found.
        Vector3 downOffset = new Vector3(0, -collisionHeight / 2 + 0.01f, 0);
        Vector3 leftOffset = new Vector3(-collisionWidth / 2 + 0.01f, 0, 0);
        Vector3 rightOffset = new Vector3(collisionWidth / 2 - 0.01f, 0, 0);

        // 线段拉出长度
        Vector3 delta = Vector2.zero;

        RaycastHit2D leftRayCast1;
        RaycastHit2D leftRayCast2;
        float shortestLeft = 0;

        RaycastHit2D rightRayCast1;
        RaycastHit2D rightRayCast2;
        float shortestRight = 0;

        RaycastHit2D upRayCast1;
        RaycastHit2D upRayCast2;
        float shortestUp = 0;

        RaycastHit2D downRayCast1;
        RaycastHit2D downRayCast2;
        float shortestDown = 0;


        // 左
        leftRayCast1 = Physics2D.Raycast(transform.position + upOffset, Vector2.left, collisionWidth / 2, wallLayerMask);
        leftRayCast2 = Physics2D.Raycast(transform.position + downOffset, Vector2.left, collisionWidth / 2, wallLayerMask);

        // The positive result is used as the nearest hit distance; a hit inside half the width
        // means overlap. Width 1 and a hit at 0.3 push right by 0.2.
        shortestLeft = Global.FindShortestHitDistance(new RaycastHit2D[] { leftRayCast1, leftRayCast2 });

        if (shortestLeft > 0)
        {
            delta.x += collisionWidth / 2 - shortestLeft;
        }

        // 右
        rightRayCast1 = Physics2D.Raycast(transform.position + upOffset, Vector2.right, collisionWidth / 2, wallLayerMask);
        rightRayCast2 = Physics2D.Raycast(transform.position + downOffset, Vector2.right, collisionWidth / 2, wallLayerMask);

        shortestRight = Global.FindShortestHitDistance(new RaycastHit2D[] { rightRayCast1, rightRayCast2 });

        if (shortestRight > 0)
        {
            // Opposite sign to the left case: a hit at 0.3 moves the character 0.2 to the left.
            delta.x += shortestRight - collisionWidth / 2;
        }

        // 上
        upRayCast1 = Physics2D.Raycast(transform.position + leftOffset, Vector2.up, collisionHeight / 2, wallLayerMask);
        upRayCast2 = Physics2D.Raycast(transform.position + rightOffset, Vector2.up, collisionHeight / 2, wallLayerMask);

        shortestUp = Global.FindShortestHitDistance(new RaycastHit2D[] { upRayCast1, upRayCast2 });

        if (shortestUp > 0)
        {
            // An overlap above gives a negative delta.y, moving the character down.
            delta.y += shortestUp - collisionHeight / 2;
        }

        downRayCast1 = Physics2D.Raycast(transform.position + leftOffset, Vector2.down, collisionHeight / 2, wallLayerMask);
        downRayCast2 = Physics2D.Raycast(transform.position + rightOffset, Vector2.down, collisionHeight / 2, wallLayerMask);

        shortestDown = Global.FindShortestHitDistance(new RaycastHit2D[] { downRayCast1, downRayCast2 });

        if (shortestDown > 0)
        {
            // An overlap below gives a positive delta.y, moving the character up.
            delta.y += collisionHeight / 2 - shortestDown;
        }

        // 执行修正
        transform.Translate(delta, Space.World);
    }

    /// <summary>
    /// 根据targetFacingAngle，修正facingAngle
    /// </summary>
    private void rotate()
    {
        // The signed angle makes the turn take the shorter way. Facing 350 and target 10 gives
        // +20; with speed 360 and deltaTime 0.02 the step is 7.2.
        float signedAngle = Vector2.SignedAngle(Global.DegreeToVector(facingAngle), Global.DegreeToVector(targetFacingAngle));

        if (signedAngle > 0)
        {
            // Mathf.Min stops the step at the target instead of overshooting it.
            facingAngle += Mathf.Min(rotationSpeed * Time.deltaTime, signedAngle);
        }

        if (signedAngle < 0)
        {
            facingAngle -= Mathf.Min(rotationSpeed * Time.deltaTime, -signedAngle);
        }

        // Adding or subtracting the step can leave the angle above 360 or below 0, so it goes
        // through Global.NormaliseAngle.
        facingAngle = Global.NormaliseAngle(facingAngle);
    }

    /// <summary>
    /// 维持图像位于角色上方
    /// </summary>
    private void fixSpritePosition()
    {
        // Raises the sprites by (spriteHeight - 1) / 2, which is 0.5 for spriteHeight 2 and 0 for
        // spriteHeight 1.
        if (spriteBoy)
        {
            // Sprite高度（2）的位置处于transform.position + offset的底部
            // 需要转换为：Sprite位于transform.position + offset的中心
            spriteBoy.position = transform.position + new Vector3(0, (spriteHeight - 1) / 2, 0);
        }

        if (spriteDog)
        {
            // The dog sprite uses the same spriteHeight offset as the boy sprite.
            spriteDog.position = transform.position + new Vector3(0, (spriteHeight - 1) / 2, 0);
        }
    }

    /// <summary>
    /// 前方物品检测
    /// </summary>
    private void scanItem()
    {
        // Casts along targetFacingAngle rather than facingAngle, so the scan follows input at once
        // while the turn catches up.
        RaycastHit2D rayCast = Physics2D.Raycast(transform.position, Global.DegreeToVector(targetFacingAngle),
            itemScanLength, itemLayerMask);

        if (rayCast.collider != null)
        {
            // The Item is looked up on the hit's Rigidbody2D object, not on the collider's own
            // object.
            scannedItem = rayCast.rigidbody.GetComponent<Item>();
            // GetComponent returned null here, so scannedItem is already null when the error is
            // logged.
            if (scannedItem == null)
            {
                Debug.LogError($"No Item Component attached");
                return;
            }
        }
        else
        {
            scannedItem = null;
        }
    }

    /// <summary>
    /// 持有时更新物品位置
    /// </summary>
    private void updateItemPosition()
    {
        if (carriedItem == null)
        {
            return;
        }

        // The Vector2 offset is cast with z = 0, so the item takes the character's z.
        carriedItem.transform.position = transform.position + (Vector3)itemOffset;
    }

    // ============ VIRTUAL =============
    // =========== 输入管理 ===============

    protected virtual void PickUpItem()
    {
        if (scannedItem != null)
        {
            carriedItem = scannedItem;
            carriedItem.PickUp(gameObject);

            // The null-conditional call skips the sound when no AudioManager instance exists.
            AudioManager.instance?.PlayOneShot(pickItemClip);

            OnPickupItem();
        }
    }

    public virtual void DropDownItem()
    {
        if (carriedItem == null)
        {
            return;
        }

        // The snapped position is taken before DropDown and written after it, so it is the last
        // position set here.
        Vector3 currentPosition = Global.SnapPosition(transform.position);

        carriedItem.DropDown();

        carriedItem.transform.position = currentPosition;

        // Clearing carriedItem stops updateItemPosition from moving the item.
        carriedItem = null;

        AudioManager.instance?.PlayOneShot(dropItemClip);

        OnDropdownItem();
    }

    protected virtual void OnPickupItem()
    { }

    protected virtual void OnDropdownItem()
    { }

    // 子类update中render方法
    protected virtual void ChildUpdate()
    { }

    /// <summary>
    /// 返回移动读取
    /// </summary>
    protected virtual Vector2 ReadMovementInput()
    { return Vector2.zero; }

    /// <summary>
    /// 修正实际移动量向量
    /// </summary>
    protected virtual Vector2 FixVelocity(Vector2 velocity)
    { return velocity; }

    /// <summary>
    /// 读取入读
    /// </summary>
    protected virtual void ReadInputs()
    { }
}
