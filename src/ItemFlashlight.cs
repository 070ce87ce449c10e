/*
 * When the carrier is tagged Boy, turns its FieldOfView into a cone of coverRange degrees and
 * radius units, and switches it off on drop; other carriers are unaffected.
 */
using UnityEngine;

public class ItemFlashlight : Item
{
    [Header("Parameter")]
    [SerializeField]
    float radius = 10;
    [SerializeField]
    float coverRange = 60;

    FieldOfView fov;

    protected override void OnPickUp()
    {

        if (carrierObject.tag == "Boy")
        {
            fov = carrierObject.GetComponent<FieldOfView>();
            if (!fov)
                Debug.Log("You are telling me you are pregnant?");


            fov.SetRadius(radius);
            fov.SetCoverAngle(coverRange);
            fov.Toggle(true);
        }

    }

    protected override void OnCarrierFunction()
    {
        // Reapplies the radius every frame while this is carried.
        if (carrierObject.tag == "Boy")
            fov.SetRadius(radius);
    }

    protected override void OnDropDown()
    {
        if (carrierObject.tag == "Boy")
            fov.Toggle(false);
    }
}
