/*
 * Accepts only glasses: places them on the bed, disables their collider, raises
 * OnInteractionAction and returns true; anything else, including null, is refused.
 */
using UnityEngine;

public class FurnitureBed : Furniture
{

    public override bool Interact(CharacterController carrier, Item item)
    {

        if (item == null) return false;
        if (item.ItemID == Item.ItemType.Glasses)
        {
            item.transform.position = transform.position;
            item.ToggleCollider(false);

            OnInteractionAction?.Invoke();
            return true;
        }
        return false;
    }
}
