/*
 * Takes only a book, moving it onto the chair with its collider off and raising
 * OnInteractionAction; other or null items return false.
 */
using UnityEngine;

public class FurnitureChair : Furniture
{
    public override bool Interact(CharacterController carrier, Item item)
    {
        if (item == null) return false;

        if (item.ItemID == Item.ItemType.Book)
        {
            item.transform.position = transform.position;
            item.ToggleCollider(false);

            OnInteractionAction?.Invoke();
            return true;
        }

        return false;
    }
}
