/*
 * Places four one-unit-thick wall colliders around a rectangular play area through OnValidate
 * whenever values change in the Inspector.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class LevelGenerator : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] BoxCollider2D topCollider;
    [SerializeField] BoxCollider2D botCollider;
    [SerializeField] BoxCollider2D leftCollider;
    [SerializeField] BoxCollider2D rightCollider;

    [SerializeField] [Range(5, 30)] int halfWidth = 5;
    [SerializeField] [Range(5, 30)] int halfHeight = 5;

    Vector3 Offset = Vector3.zero;
    
    private void OnValidate()
    {
        if (topCollider)
        {
            // With halfWidth 5 and halfHeight 5, the top wall sits at y 5 and spans x -5.5 to 4.5,
            // the bottom wall at y -6, the left at x -6 and the right at x 5, enclosing a 10 by 10
            // interior shifted by -0.5.
            topCollider.transform.position = new Vector3(-0.5f, halfHeight, 0) + Offset;
            topCollider.size = new Vector2(halfWidth * 2, 1);
        }

        if(botCollider)
        {
            botCollider.transform.position = new Vector3(-0.5f, -halfHeight-1, 0) + Offset;
            botCollider.size = new Vector2(halfWidth * 2, 1);
        }

        if (leftCollider)
        {
            leftCollider.transform.position = new Vector3(-halfWidth - 1, -0.5f, 0) + Offset;
            leftCollider.size = new Vector2(1, halfHeight * 2);
        }

        if (rightCollider)
        {
            rightCollider.transform.position = new Vector3(halfWidth, -0.5f, 0) + Offset;
            rightCollider.size = new Vector2(1, halfHeight * 2);
        }
    }

}
