/*
 * Base for furniture that accepts a matching carried item; Interact(carrier, item) reports
 * acceptance, and this base version rejects every item.
 */
using UnityEngine;
using UnityEngine.Events;

public class Furniture : MonoBehaviour
{
    public enum ID
    {
        NULL,
        Chair,
        Table,
        Makeup_Table,
        Bed
    }
    public UnityAction OnInteractionAction;

    [SerializeField]
    protected Furniture.ID furnitureID;
    public Furniture.ID FurnitureID { get { return furnitureID; } }

    public virtual void Interact() { }

    public virtual bool Interact(CharacterController carrier,Item item) { return false; }
    
}
