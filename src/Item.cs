/*
 * Carryable object whose subclasses react through hooks. PickUp disables the collider, stores the
 * carrier and calls OnPickUp; while carried, Update runs OnCarrierFunction every frame. DropDown
 * runs OnDropDown before clearing the carrier, so hooks can still read carrierObject.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public enum ItemType
    {
        NULL,
        Matches,
        Flashlight,
        Book,
        Glasses,
        Mug,
        Mirror
    }

    [Header("Parameter")]
    [SerializeField]
    private Item.ItemType itemID;
    public Item.ItemType ItemID { get { return itemID; } }


    [Header("Reference")]
    [SerializeField]
    BoxCollider2D colllider;


    /// <summary>
    /// Set by PickUp and cleared by DropDown; Update uses it to tell whether the item is carried.
    /// </summary>
    protected GameObject carrierObject;

    private void Update()
    {
        if (carrierObject != null)
        {
            OnCarrierFunction();
        }
    }

    public void PickUp(GameObject carrier)
    {
        colllider.enabled = false;
        carrierObject = carrier;

        OnPickUp();
    }

    public void DropDown()
    {
        OnDropDown();
        colllider.enabled = true;
       

        carrierObject = null;
    }

    public void ToggleCollider(bool t)
    {
        colllider.enabled = t;
    }

    protected virtual void OnPickUp() { }
    protected virtual void OnDropDown() { }
    protected virtual void OnCarrierFunction() { }
}
