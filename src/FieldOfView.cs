/*
 * Builds a 2D mesh of the area visible from this object by casting rays over a cone centred on the
 * controller's FacingAngle, out to radius. While generation is on, Update sweeps the rays each
 * frame from one cone edge to the other. It collects a centre vertex plus one vertex per ray,
 * either the hit point or the full-length end. Between rays it calls findEdgeEndpoint to add
 * points where a wall starts or ends, and GenerateMesh then turns the ordered vertices into a
 * triangle fan. All vertices are offsets from this transform's position.
 */
using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(1)]
[RequireComponent(typeof(CharacterController))]
public class FieldOfView : MonoBehaviour
{
    [SerializeField]
    private float radius = 5;
    [SerializeField]
    [Range(0,360)]
    private float coverAngle = 90;
    [SerializeField]
    [Range(2.5f,90)]
    private float anglePerRay = 5;


    /// <summary>
    /// Derived from coverAngle and anglePerRay wherever either changes; this initial value is
    /// replaced in Awake.
    /// </summary>
    private int rays = 10;



    [SerializeField]
    private LayerMask blockingLayerMask;
    [SerializeField]
    [Range(1,50)]
    private int EdgeIteration;

    [Header("Reference")]
    private Mesh mesh;
    [SerializeField]
    private MeshFilter meshFilter;
    [SerializeField]
    private MeshRenderer meshRenderer;


    [Header("DEBUG")]
    [SerializeField]
    private bool drawGizmos;
    [SerializeField]
    private bool drawGUI;


    private bool isGenerating;

    private CharacterController cc;

    private void OnValidate()
    {
        rays = 1 + Mathf.CeilToInt(coverAngle / anglePerRay);
    }

    private void Awake()
    {
        Debug.Log("[ScriptExcutionOrder][1][FieldOfView]");


        mesh = new Mesh();
        // Recomputed here because OnValidate only runs in the editor; a 90 degree cone at 5
        // degrees per ray gives 1 + 18 = 19 rays.
        rays = 1 + Mathf.CeilToInt(coverAngle / anglePerRay);

        cc = GetComponent<CharacterController>();


        Toggle(false);
    }

    void Update()
    {



        if (!isGenerating) return;

        List<Vector3> verts = new List<Vector3>();
        verts.Add(Vector3.zero);

        // Puts the first and last rays exactly on the cone edges; 60 degrees at 7 per ray gives 10
        // rays spaced 60 / 9, about 6.67 apart.
        float AngleBetweenRay = coverAngle / (rays - 1);
        // Angles grow counterclockwise from up, so the sweep starts at the left edge and steps
        // clockwise.
        float StartAngle = cc.FacingAngle + coverAngle / 2;


        float CurrentAngle = 0;

        Vector3 Endpoint;
        RaycastHit2D Hit;
        // Remembers whether the previous main ray hit; a miss only needs refining after a hit,
        // since two misses share the outer arc.
        bool HitMemory = false;


        for (int i = 0; i < rays; i++)
        {
            CurrentAngle = StartAngle - i * AngleBetweenRay;
            Endpoint = transform.position + (Vector3)Global.DegreeToVector(CurrentAngle) * radius;

            Hit = Physics2D.Raycast(transform.position, Endpoint - transform.position, radius, blockingLayerMask);
            if (drawGizmos)
            {
                if (Hit.collider != null)
                {
                    Debug.DrawLine(transform.position, Hit.point, Color.green);
                }
                else
                {
                    Debug.DrawLine(transform.position, Endpoint, Color.green);
                }
            }
            if (Hit.collider != null)
            {
                // On a hit, refines the gap back to the previous ray so the wall edge is not cut
                // across; the first ray has no gap before it inside the cone.
                if (i > 0)
                {
                    findEdgeEndpoint(verts, StartAngle - (i - 1) * AngleBetweenRay, AngleBetweenRay);
                }

                verts.Add(Hit.point - (Vector2)transform.position);
                HitMemory = true;
            }
            else
            {
                if (i > 0)
                {
                    if (HitMemory)
                    {
                        findEdgeEndpoint(verts, StartAngle - (i - 1) * AngleBetweenRay, AngleBetweenRay);
                    }
                    
                }

                verts.Add(Endpoint - transform.position);
                HitMemory = false;
            }
        }


        GenerateMesh(verts);
    }




    /// <summary>
    /// Turning generation off also hides the renderer; the last built mesh is kept.
    /// </summary>
    public void Toggle(bool t)
    {
        isGenerating = t;
        meshRenderer.enabled = t;
    }


    public void SetRadius(float r)
    {
        radius = r;
    }

    public void SetCoverAngle(float angle)
    {
        coverAngle = angle;
        rays = 1 + Mathf.CeilToInt(coverAngle / anglePerRay);
    }

    public void SetAnglePerRay(float apr)
    {
        anglePerRay = apr;
        rays = 1 + Mathf.CeilToInt(coverAngle / anglePerRay);
    }

    /// <summary>
    /// Casts EdgeIteration rays evenly between startAngle and the next main ray, excluding both
    /// ends, and appends their points in sweep order. Where the hit state flips between neighbours
    /// it adds a full-radius point at the hit ray's angle, so the fan steps straight in or out
    /// instead of slanting across the corner.
    /// </summary>
    private void findEdgeEndpoint(List<Vector3> verts, float startAngle, float angleBetweenRays)
    {

        // A 5 degree gap with EdgeIteration 4 gives mid rays 1 degree apart.
        float anglePerMidRays = angleBetweenRays / ( EdgeIteration + 1);

        float MidAngle = startAngle;
        Vector3 MidEndpoint = transform.position + (Vector3)Global.DegreeToVector(MidAngle) * radius;
        RaycastHit2D MidHit = Physics2D.Raycast(transform.position, MidEndpoint - transform.position, radius, blockingLayerMask);


        // This first cast only seeds the hit state from the previous main ray; its point is
        // already in verts.
        bool MidIsHit = (MidHit.collider == null ? false : true);
        Vector3 PreviousEndpoint = MidEndpoint;

        for (int i = 1; i <=  EdgeIteration; i++)
        {
          
            MidAngle = startAngle - i * anglePerMidRays;
            MidEndpoint = transform.position + (Vector3)Global.DegreeToVector(MidAngle) * radius;

            MidHit = Physics2D.Raycast(transform.position, MidEndpoint - transform.position, radius, blockingLayerMask);
            if (MidHit.collider != null)
            {//hit

                if (!MidIsHit)
                {
                    verts.Add(MidEndpoint - transform.position);
                }
                verts.Add((Vector3)MidHit.point - transform.position);
                MidIsHit = true;

                if (drawGizmos) Debug.DrawLine(transform.position, MidHit.point, Color.red);

            }
            else
            {
                if (MidIsHit)
                {
                    verts.Add(PreviousEndpoint - transform.position);
                }
                verts.Add(MidEndpoint - transform.position);
                MidIsHit = false;

                if (drawGizmos) Debug.DrawLine(transform.position, MidEndpoint, Color.red);

            }


            PreviousEndpoint = MidEndpoint;
        }


    }

    private void GenerateMesh(List<Vector3> verts)
    {
        if (meshFilter == null) return;
        
        // Clearing first keeps old triangle indices from pointing past a shorter new vertex list
        // when the vertices are replaced.
        mesh.Clear();

        // A fan of n vertices gives n - 2 triangles; 4 vertices give indexes 0,1,2,0,2,3.
        int[] indexes = new int[(verts.Count - 2) * 3];
        for (int i = 0; i < indexes.Length; i++)
        {
            // Triangle k is (0, k+1, k+2).
            if (i % 3 == 0)
                indexes[i] = 0;
            if (i % 3 == 1)
                indexes[i] = 1 + i / 3;
            if (i % 3 == 2)
                indexes[i] = 2 + i / 3;
        }

        mesh.SetVertices(verts);
        mesh.SetTriangles(indexes, 0);

        meshFilter.mesh = mesh;

    }

    private void OnDrawGizmosSelected()
    {
        if (!drawGizmos) return;

        // The mesh exists only after Awake, so in edit mode nothing is drawn.
        if (mesh == null) return;

        for (int i = 0; i < mesh.vertexCount; i++)
        {
            Gizmos.DrawWireSphere(transform.position + mesh.vertices[i], 0.1f);
        }
    }

}
