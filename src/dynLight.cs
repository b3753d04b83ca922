/*
 * Builds a 2D visibility polygon around the player each frame and writes it into the MeshFilter's
 * mesh as a triangle fan. Every PolygonCollider2D in the scene supplies edges, and a ring of
 * points at distance range closes the area. Rays are cast toward each nearby corner and circle
 * point, plus a tiny offset on either side. The closest hit of each ray becomes a fan vertex,
 * sorted by angle. The lines, vertices and angles fields are rebuilt on each pass, and
 * extractVertices must run before addCircleMesh because it creates lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Update also runs in the editor, so the light is rebuilt in the Scene view too.
/// </summary>
[ExecuteInEditMode]
public class dynLight : MonoBehaviour {
    public float range = 10.0f;
    
    
    public Transform player;
    public int segments = 6;

    /// <summary>
    /// Radians added and subtracted around each corner angle, so the extra rays slip just past the
    /// corner and hit what lies behind it.
    /// </summary>
    public float angleDistance = 0.0001f;
    public bool printangle;

    public PolygonCollider2D[] allPolyCollider;

    /// <summary>
    /// For rays, b is one unit from a; for edges, a and b are the segment's ends.
    /// </summary>
    public class Line
    {
        public Vector2 a;
        public Vector2 b;

        public Line(Vector2 _a, Vector2 _b)
        {
            a = _a;
            b = _b;
        }
    }

    List<Line> lines;
    List<float> angles;
    List<Vector2> vertices;
    List<intersect> intersectList;
    /// <summary>
    /// param holds the distance along the ray's unit direction, and NaN in param marks no hit.
    /// </summary>
    public struct intersect
    {
        public float x;
        public float y;
        public float param;
        public float angle;
    }

    Mesh lightMesh;


    void Start()
    {
        printangle = false;

        MeshFilter filter = GetComponent<MeshFilter>();

        // Without a MeshFilter nothing is set up and lightMesh stays null.
        if (filter == null) { return; }
        else
        {
            // The shared mesh is edited in place, and MarkDynamic hints that it is rewritten every
            // frame.
            lightMesh = filter.sharedMesh;

            if (lightMesh == null)
            {
                lightMesh = new Mesh();
                filter.sharedMesh = lightMesh;
            }

            lightMesh.name = "Light Mesh";

            lightMesh.Clear();
            lightMesh.MarkDynamic();
        }

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            pos.x -= 0.1f;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            pos.x += 0.1f;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            pos.y += 0.1f;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            pos.y -= 0.1f;
        }
        
        if (Input.GetKeyDown(KeyCode.A))
        {
            printangle = true;
        }
        transform.position = pos;


        // The light sits on the player's x and y at z 3, and the mesh vertices are built relative
        // to that point.
        transform.position = new Vector3(player.position.x, player.position.y, 3);
        calculateDynamicLighting();

    }

    public void calculateDynamicLighting()
    {

        allPolyCollider = getAllCollider();


        vertices = extractVertices(allPolyCollider);

        // Must follow extractVertices, which creates the lines list that this method appends to.
        addCircleMesh(vertices);

        angles = new List<float>();

        for (int i = 0; i < vertices.Count; i++)
        {
            // Atan2 gives angles in -π..π around the light.
            float angle = Mathf.Atan2((vertices[i].y - transform.position.y), (vertices[i].x - transform.position.x));
            // Three rays per target: one at the corner and two grazing it on either side by
            // angleDistance.
            angles.Add(angle - angleDistance);
            angles.Add(angle);
            angles.Add(angle + angleDistance);

        }

        intersectList = new List<intersect>();

        for (int i = 0; i < angles.Count; i++)
        {


            //ray in the direction of angle
            float currentAngle = angles[i];
            // A unit direction, so the param from getIntersection equals world distance.
            float dx = Mathf.Cos(currentAngle);
            float dy = Mathf.Sin(currentAngle);
            Line ray = new Line(new Vector2(transform.position.x, transform.position.y), new Vector2(transform.position.x + dx, transform.position.y + dy));

            intersect currentIntersect;
            currentIntersect.x = currentIntersect.y = currentIntersect.param = float.NaN;
            currentIntersect.angle = 0;

            //Find Closest Intersection
            intersect closestIntersect;
            closestIntersect.x = closestIntersect.y = closestIntersect.param = float.NaN;
            closestIntersect.angle = 0;
            for (int j = 0; j < lines.Count; j++)
            {
                
                currentIntersect =  getIntersection(ray, lines[j]);
                if (float.IsNaN(currentIntersect.param))
                {
                    continue;
                }
                // Keeps only the nearest hit, so shapes in front shadow whatever is behind them.
                if (float.IsNaN(closestIntersect.param) || currentIntersect.param < closestIntersect.param)
                {
                    closestIntersect = currentIntersect;

                }
            }
            if (!float.IsNaN(closestIntersect.param))
            {
                closestIntersect.angle = currentAngle;
                intersectList.Add(closestIntersect);

                if (intersectList.Count == 0)
                {
                    return;
                }
            }

        }
        // Descending angle order makes consecutive vertices neighbours around the light, as the
        // fan below needs.
        List<intersect> sortedIntersectList = intersectList.OrderByDescending(x => x.angle).ToList();
        Vector3[] v = new Vector3[sortedIntersectList.Count+1];

        for (int i = 0; i < sortedIntersectList.Count; i++)
        {
            // Vertex 0 is the light itself; hits are stored one slot up as offsets from it.
            v[i+1] = new Vector3(sortedIntersectList[i].x - transform.position.x, sortedIntersectList[i].y - transform.position.y, 0);
        }
        v[0] = new Vector3(0,0,0);

        lightMesh.Clear();
        lightMesh.vertices = v;

        Vector2[] uv = new Vector2[v.Length];
        for (int i = 0; i < v.Length; i++)
        {
            // UVs reuse the local x and y offsets, so with range 10 they span about -10..10.
            uv[i] = new Vector2(v[i].x, v[i].y);
        }

        lightMesh.uv = uv;

        // One triangle per hit, each starting at centre vertex 0; the last one wraps to vertex 1
        // to close the fan.
        int[] triangles = new int[sortedIntersectList.Count * 3];
        for (int i = 0; i < sortedIntersectList.Count; i++)
        {
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 1;
            if (i == sortedIntersectList.Count - 1)
            {
                triangles[i * 3 + 2] = 1;
            }
            else
            {

                triangles[i * 3 + 2] = i + 2;
            }
        }
        

        lightMesh.triangles = triangles;
        lightMesh.RecalculateBounds();
        lightMesh.RecalculateNormals();
        

    }

    public void addCircleMesh(List<Vector2> vertices)
    {
        List<Vector2> circleVertices = new List<Vector2>();
        for (int i = 0; i < segments; i++)
        {
            // With segments 6 the points fall every 60 degrees, the first at (range, 0) from the
            // light.
            float angle = (((360.0f / segments) * i) * Mathf.Deg2Rad) % 360;
            float x = Mathf.Cos(angle) * range;
            float y = Mathf.Sin(angle) * range;
            circleVertices.Add(new Vector2(x + transform.position.x, y + transform.position.y));
        }

        // Joins neighbouring circle points, the last back to the first, and adds each point as a
        // ray target.
        for (int i = 0; i < circleVertices.Count; i++)
        {
            if (i == circleVertices.Count - 1)
            {
                lines.Add(new Line(circleVertices[i], circleVertices[0]));
            }
            else
            {
                lines.Add(new Line(circleVertices[i], circleVertices[i + 1]));

            }
            vertices.Add(circleVertices[i]);

        }

    }

    //gets all colliders in the Scene
    public PolygonCollider2D[] getAllCollider()
    {
        // Searches the whole scene on every call.
        return FindObjectsOfType(typeof(PolygonCollider2D)) as PolygonCollider2D[];
    }

    public List<Vector2> extractVertices(PolygonCollider2D[] collider)
    {
        List<Vector2> vertices = new List<Vector2>();
        lines = new List<Line>();
        for (int i = 0; i < collider.Length; i++)
        {
            
            PolygonCollider2D mesh = collider[i];

            Vector2[] colliderVertices = mesh.points;

            for (int j = 0; j < colliderVertices.Length; j++)
            {
                // Collider points are local, and TransformPoint moves them into world space.
                Vector3 vector = mesh.transform.TransformPoint( colliderVertices[j]);
                // Only corners within range become ray targets, yet assembleLines still adds every
                // edge of the collider.
                if (Vector3.Magnitude(vector - this.transform.position) <= range)
                {
                    vertices.Add(new Vector2(vector.x, vector.y));
                }
            }

            assembleLines(colliderVertices, mesh, lines);
            
            


        }
        return vertices;
    }

    public void assembleLines(Vector2[] vertices, PolygonCollider2D mesh, List<Line> lines)
    {

        for (int i = 0; i < vertices.Length; i++)
        {
            //find the next vector which points to the current vector
            if (i == vertices.Length - 1)
            {
                // The last point joins the first to close the outline; the Vector3 result is
                // narrowed to Vector2.
                lines.Add(new Line(mesh.transform.TransformPoint(vertices[i]), mesh.transform.TransformPoint(vertices[0])));
            }
            else
            {

                lines.Add(new Line(mesh.transform.TransformPoint(vertices[i]), mesh.transform.TransformPoint(vertices[i + 1])));
            }

        }
        
    }

    public intersect getIntersection(Line ray, Line segment) {
        // RAY in parametric: Point + Delta*T1
        float r_px = ray.a.x;
        float r_py = ray.a.y;
        float r_dx = ray.b.x - ray.a.x;
        float r_dy = ray.b.y - ray.a.y;

        //SEGMENT in parametric: Point + Delta*T2
        float s_px = segment.a.x;
        float s_py = segment.a.y;
        float s_dx = segment.b.x - segment.a.x;
        float s_dy = segment.b.y - segment.a.y;

        //d = sqrt(dy² + dx²) 
        float r_mag = Mathf.Sqrt(r_dx * r_dx + r_dy * r_dy);
        float s_mag = Mathf.Sqrt(s_dx * s_dx + s_dy * s_dy);

        //||dy|| = Dy/d 
        if (r_dx / r_mag == s_dx / s_mag && r_dy / r_mag == s_dy / s_mag)
        {
            //Unit vectors are the same.
            intersect nullIntersec;
            nullIntersec.x = nullIntersec.y = nullIntersec.param = float.NaN;
            nullIntersec.angle = 0;

            return nullIntersec;
        }



        //SOLVE FOR T1 & T2 
        float T2 = (r_dx * (s_py - r_py) + r_dy * (r_px - s_px)) / (s_dx * r_dy - s_dy * r_dx);
        float T1 = Mathf.Abs(r_dx) > Mathf.Abs(r_dy) ? (s_px + s_dx * T2 - r_px) / r_dx : (s_py + s_dy * T2 - r_py) / r_dy;
        
        //Must be within parametic whatevers for RAY/SEGMENT
        if (T1 < 0) {
            intersect nullIntersec;
            nullIntersec.x = nullIntersec.y = nullIntersec.param = float.NaN;
            nullIntersec.angle = 0;

            return nullIntersec;
        }
        // A T2 outside 0..1 falls off the ends of the segment.
        if (T2 < 0 || T2 > 1) {
            intersect nullIntersec;
            nullIntersec.x = nullIntersec.y = nullIntersec.param = float.NaN;
            nullIntersec.angle = 0;

            return nullIntersec;
        }

        intersect yesIntersec;
        yesIntersec.x = r_px + r_dx * T1;
        yesIntersec.y = r_py + r_dy * T1;
        yesIntersec.param = T1;
        yesIntersec.angle = 0;

        //Return the POINT OF INTERSECTION
        return yesIntersec;
    }
}
