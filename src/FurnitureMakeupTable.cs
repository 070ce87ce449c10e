/*
 * Accepts a mirror by placing it here, switching its collider off and invoking
 * OnInteractionAction; every other item, or none, is rejected.
 */
using UnityEngine;

public class FurnitureMakeupTable : Furniture
{
    public override bool Interact(CharacterController carrier, Item item)
    {

        if (item == null) return false;
        if (item.ItemID == Item.ItemType.Mirror)
        {
            item.transform.position = transform.position;
            item.ToggleCollider(false);

            OnInteractionAction?.Invoke();
            return true;
        }

        return false;
    }
}
