/*
 * Only a mug is accepted: it is moved onto the table, its collider disabled and
 * OnInteractionAction raised; other items or null return false.
 */
using UnityEngine;

public class FurnitureTable : Furniture
{
    public override bool Interact(CharacterController carrier, Item item)
    {
        if (item == null) return false;

        if (item.ItemID == Item.ItemType.Mug)
        {
            item.transform.position = transform.position;
            item.ToggleCollider(false);
            OnInteractionAction?.Invoke();
            return true;
        }

      return false;
    }
}
