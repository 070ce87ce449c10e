/*
 * Shared helpers for angles, raycast hits, grid snapping and colours. Angles are degrees with 0
 * pointing up and positive values turning counterclockwise, consistently across
 * DirectionToDegrees, VectorToDegree and DegreeToVector.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Global
{
    public enum Direction
    {
        Up,Down,Left,Right
    }

    public static float DirectionToDegrees(Global.Direction dir)
    {
        switch (dir)
        {
            case Global.Direction.Up:
                return 0;
            case Global.Direction.Right:
                return -90;
            case Global.Direction.Down:
                return -180;
            case Global.Direction.Left:
                return 90;
            default:
                return 0;

        }

    }

    public static float VectorToDegree(Vector2 vec)
    {
        // Signed angle from up about +z, in -180 to 180, so it inverts DegreeToVector.
        return Vector3.SignedAngle(Vector2.up, vec, Vector3.forward);
    }

    public static Vector2 DegreeToVector(float angle)
    {
       

        // 90 gives (-1, 0), pointing left, and -90 gives (1, 0).
        return new Vector2(-Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad)).normalized;
    }

    /// <summary>
    /// Wraps into -180 to 180 inclusive: 270 becomes -90 and 540 stops at 180.
    /// </summary>
    public static float NormaliseAngle(float angle)
    {
        while(angle > 180)
        {
            angle -= 360;
        }

        while (angle < -180)
        {
            angle += 360;
        }

        return angle;


    }

    /// <summary>
    /// Returns -1 for null, empty or all-miss input; hits with no collider are ignored.
    /// </summary>
    public static float FindShortestHitDistance(params RaycastHit2D[] hits)
    {
        if (hits == null) return -1;
        if (hits.Length == 0) return -1;


        List<RaycastHit2D> validHits = new List<RaycastHit2D>();

        for (int i = 0; i < hits.Length; i++)
        {
            if(hits[i].collider != null)
            {
                validHits.Add(hits[i]);
            }
        }

        if(validHits.Count == 0) return -1;

        validHits.Sort( (a,b) => {
        if (a.distance < b.distance) return -1;
        if (a.distance == b.distance) return 0;
        else return 1;
        });

        return validHits[0].distance;
    }


    /// <summary>
    /// Floors to the cell and centres in it, dropping z: (2.7, -0.2) becomes (2.5, -0.5).
    /// </summary>
    public static Vector3 SnapPosition(Vector3 pos)
    {
        return new Vector3(Mathf.Floor(pos.x), Mathf.Floor(pos.y), 0) + new Vector3(0.5f, 0.5f, 0);
    }


    public static Color SetAlpha(Color c, float a)
    {
        c.a = a;
        return c;
    }
}
