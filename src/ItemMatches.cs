/*
 * Gives a carrier tagged Boy a full 360 degree view whose radius shrinks and flickers as the match
 * burns. The timer only runs while such a carrier holds it; at zero the view is switched off, the
 * carrier drops the item and the match is destroyed.
 */
using UnityEngine;

public class ItemMatches : Item
{
    [Header("Parameter")]
    [SerializeField]
    float radius = 8;
    [SerializeField]
    float weakRadius = 3;
    [SerializeField]
    float flashRange = 0.1f;
    [SerializeField]
    float life = 30;


    [Header("Debug")]
    [SerializeField]
    float lifeTimer;

    FieldOfView fov;

    private void Awake()
    {
        lifeTimer = life;
    }

    float GetRange()
    {
        // Lerps from radius at full life to weakRadius at zero, plus flicker: life 30 with 15 left
        // gives 5.5 plus or minus 0.1.
        return Mathf.Lerp(radius, weakRadius, 1-lifeTimer / life) + Random.Range(-flashRange, flashRange);
    }

    protected override void OnPickUp()
    {
        if (carrierObject.tag == "Boy")
        {
            fov = carrierObject.GetComponent<FieldOfView>();
            if (!fov)
                Debug.Log("You are telling me you are pregnant?");

        
            fov.SetRadius(GetRange());
            fov.SetCoverAngle(360);
            fov.Toggle(true);
        }

    }

    protected override void OnCarrierFunction()
    {
        if (carrierObject.tag == "Boy")
        {
            fov.SetRadius(GetRange());
            lifeTimer -= Time.deltaTime;
            if (lifeTimer <= 0)
            {
                fov.Toggle(false);
                carrierObject.GetComponent<CharacterController>().DropDownItem();
                Destroy(this.gameObject);
            }
        }
    }

    protected override void OnDropDown()
    {
        if (carrierObject.tag == "Boy")
            fov.Toggle(false);
    }

}
