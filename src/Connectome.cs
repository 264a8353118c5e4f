/*
 * Builds a seeded random layout of circular sites inside a rectangle plus a neighbour graph
 * between them, then answers queries on positions, radii, distances and links. Populate runs a
 * fixed pipeline: scatter and relax points, assign radii, push nearest pairs apart, cache distance
 * tables, then link each site to its closest others and optionally prune links that cross each
 * other or pass through other sites' circles. The graph is a bool matrix in which Populate stores
 * each link in one direction only, so link queries check both cells. Static helpers hold the
 * geometry, and gizmo drawing maps the 2D layout into a chosen 3D plane.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.Serialization;
using quicken;

/// <summary>
/// Stores sites (2D points) and a bool[,] connectome that represents neighbours
/// </summary>
[System.Serializable]
public class Connectome 
{
    #region fields

    // Connectome properties
    public int seed = 1234567;
    /// <summary>
    /// Bounds for the initial scatter; the relaxation samples fill the ellipse inscribed in it, and
    /// DrawGizmos outlines it.
    /// </summary>
    public Rect rect = new Rect(0, 0, 64, 64);
    /// <summary>
    /// Number of sites Populate creates; isPopulated compares the stored sites against it.
    /// </summary>
    public int count = 16;
    /// <summary>
    /// Each site's radius is drawn between min and max, and Separation uses radii to set how far
    /// nearest pairs sit apart.
    /// </summary>
    public float siteRadiusMin = 1f;
    public float siteRadiusMax = 4f;
    /// <summary>
    /// Relaxation samples per site, so count 16 and density 20 give 320 samples in each iteration.
    /// </summary>
    public int relaxDensity = 20;
    public int relaxIterations = 5;
    /// <summary>
    /// Passes of Separation; each pass pairs every site again with its current nearest neighbour.
    /// </summary>
    public int separationIterations = 5;
    /// <summary>
    /// How many of theie closest neighbours do sites have access to.
    /// </summary>
    public int connectivity = 4;
    /// <summary>
    /// Is populated with inter-site Edges?
    /// </summary>
    public bool edges = true;
    /// <summary>
    /// When false, Populate drops links whose segment meets another site's circle.
    /// </summary>
    public bool edgesCanCrossSites = true;
    /// <summary>
    /// When false, Populate drops the longer of any two crossing links.
    /// </summary>
    public bool edgesCanCrossEdges = true;
    /// <summary>
    /// Chooses which 3D plane the 2D sites map into for GetPosition3D and the gizmos.
    /// </summary>
    public Plane3D plane;
    /// <summary>
    /// When set, Populate ignores seed and seeds from the current Unity random state instead.
    /// </summary>
    public bool randomSeed;

    // Connectome data
    Vector2[] sites = new Vector2[0];
    /// <summary>
    /// Site-to-site distance table, built after separation so it matches the final positions.
    /// </summary>
    float[,] distmap = new float[0,0];
    /// <summary>
    /// If connectome[i, j] is true, then sites[i] and sites[j] are neighbours
    /// </summary>
    bool[,] connectome = new bool[0,0];
    float[] radiuses = new float[0];
    /// <summary>
    /// Distance of each site from the mean of all sites, not from the center of rect.
    /// </summary>
    float[] distanceFromCenterMap = new float[0];
    /// <summary>
    /// Site indices sorted by ascending distance from that mean.
    /// </summary>
    int[] orderByDistanceFromCenter = new int[0];
    
    #endregion

    #region data access

    /// <summary>
    /// Turns false if count is changed after a Populate, until Populate runs again.
    /// </summary>
    public bool isPopulated => sites.Length == count;

    public int GetCount()
    {
        return sites.Length;
    }

    public float GetRadius(int i)
    {
        return radiuses[i];
    }

    public Vector2 GetPosition(int i)
    {
        return sites[i];
    }

    public Vector3 GetPosition3D(int i)
    {
        return Point2Dto3D(GetPosition(i), plane);
    }

    public static Vector3 Point2Dto3D(Vector2 p, Plane3D plane)
    {
        switch (plane)
        {
            case Plane3D.XZ:
                return new Vector3(p.x, 0, p.y);
            case Plane3D.YZ:
                return new Vector3(0, p.x, p.y);
        }
        // XY falls through here; the implicit Vector2 to Vector3 conversion sets z to 0.
        return p;
    }

    public Vector2 GetClosestToCenter(int i)
    {
        // i is a rank, so 0 gives the site nearest the mean of all sites.
        return sites[orderByDistanceFromCenter[i]];
    }

    public float GetDistance(int i, int j)
    {
        return distmap[i,j];
    }

    /// <summary>
    /// Both cells are checked because ConnectomeByNeighbours records each link in one direction
    /// only; negative indices report false.
    /// </summary>
    public bool IsConnected(int i, int j)
    {
        return 
        i >= 0 && 
        j >= 0 && 
        (connectome[i, j] || connectome[j, i]);
    }

    public List<int> GetNeighbours(int i)
    {
        List<int> list = new List<int>();
        for (int x = 0; x < sites.Length; x++)
        {
            if (i == x) continue;
            if (IsConnected(i, x))
                list.Add(x);
        }
        return list;
    }

    public List<Vector2Int> GetEdges()
    {
        return ConnectomeToEdges(connectome);
    }

    #endregion

    public void Populate()
    {
        // A fixed seed makes the whole layout repeatable, since every later step draws from
        // Unity's global Random.
        Random.InitState(randomSeed ? Random.Range(int.MinValue, int.MaxValue) : seed);
        sites = PointDistribution(rect, count, relaxIterations, relaxDensity);
        // Radii come before Separation, which needs them to space the pairs.
        radiuses = GenerateRadiuses(sites, siteRadiusMin, siteRadiusMax);
        sites = Separation(sites, radiuses, separationIterations);
        // The distance tables are built only after Separation has moved the sites.
        distmap = DistanceMap(sites);
        distanceFromCenterMap = DistanceFromCenterMap(sites);
        orderByDistanceFromCenter = OrderByDistanceFromCenter(sites, distanceFromCenterMap);

        if (edges)
        {
            connectome = ConnectomeByNeighbours(sites, distmap, connectivity);
            if (!edgesCanCrossEdges)
                RemoveCrossingEdges(sites, connectome);
            if (!edgesCanCrossSites)
                RemoveEdgesCrossingThirdPartySites(sites, radiuses, connectome);
        }
        else
        {
            // The sites stand unlinked, rather than keeping an earlier Populate's links.
            connectome = new bool[sites.Length, sites.Length];
        }

        // Only the random-seed case reseeds Unity's global generator afterwards, from
        // System.Random; with a fixed seed the global state stays where the layout's draws left
        // it.
        if (randomSeed)
            Random.InitState(new System.Random().Next());

    }

    /// <summary>
    /// Returns the axis perpendicular to the plane Point2Dto3D maps into, used to orient the site
    /// circles.
    /// </summary>
    Vector3 GetPlane3DNormal()
    {
        switch (plane)
        {
            case Plane3D.XZ:
                return Vector3.up;
            case Plane3D.YZ:
                return Vector3.right;
        }
        return Vector3.forward;
    }

    public void DrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Mapping rect.size through the plane gives a flat box with no extent along the plane's
        // normal.
        Gizmos.DrawWireCube(Point2Dto3D(rect.center, plane), Point2Dto3D(rect.size, plane));
        for (int x = 0; x < sites.Length; x++)
        {
            Extensions.GizmoCirc(GetPosition3D(x), GetPlane3DNormal(), Color.cyan, radiuses[x]);
        }
        // connectome stays empty until the first Populate, so drawing is skipped then.
        if (edges && connectome.Length > 0)
        {
            for (int x = 0; x < sites.Length; x++)
            {
                for (int y = 0; y < sites.Length; y++)
                {
                    // Every stored cell is drawn, so each one-way link from ConnectomeByNeighbours
                    // appears once.
                    if (connectome[x, y])
                    {
                        Gizmos.color = Color.white;
                        Gizmos.DrawLine(GetPosition3D(x), GetPosition3D(y));
                    }
                }
            }
        }
    }

    // Maps

    #region Sites

    /// <summary>
    /// Generates a map of sites
    /// </summary>
    public static Vector2[] PointDistribution(Rect rect, int count, int iterations, int density)
    {
        // Sites start as uniform random points inside rect.
        Vector2[] points = new Vector2[count];
        for (var i = 0; i < points.Length; i += 1)
        {
            points[i] = rect.min + new Vector2(Random.value * rect.width, Random.value * rect.height);
        }

        Vector2[] uniform = new Vector2[points.Length * density];
        int[] accumulator = new int[uniform.Length];

        for (var i = 0; i < uniform.Length; i += 1)
        {
            // Sample i lies in a circle whose radius grows with i over the sample count, scaled by
            // half the rect size into an ellipse, so early samples crowd the center and later ones
            // reach the rim.
            uniform[i] = rect.center + Vector2.Scale(Random.insideUnitCircle * ((float)i / uniform.Length), rect.size / 2);
        }

        for (var i = 0; i < iterations; i += 1)
        {
            // Each sample is assigned to its nearest site, using the positions from before this
            // iteration's moves.
            for (var j = 0; j < uniform.Length; j += 1)
            {
                float minDistance = float.MaxValue;
                int closestPointIndex = -1;
                for (int k = 0; k < points.Length; k++)
                {
                    float distance = Vector2.Distance(uniform[j], points[k]);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        closestPointIndex = k;
                    }
                }
                accumulator[j] = closestPointIndex;
            }

            for (var j = 0; j < accumulator.Length; j++)
            {
                // Each assigned sample pulls its site halfway toward it in turn, so the last
                // samples weigh most: a site at 2 taking samples at 0 then 4 moves to 1, then ends
                // at 2.5.
                points[accumulator[j]] = Vector2.Lerp(points[accumulator[j]], uniform[j], 0.5f);
            }
        }
        return points;
    }

    public static Vector2 GetCenter(Vector2[] sites)
    {
        Vector2 sum = Vector2.zero;
        foreach (Vector2 site in sites)
            sum += site;
        // An empty array divides zero by zero and gives NaN components.
        return sum / sites.Length;
    }

    /// <summary>
    /// Orders site indices by the value each has in the given distance map, ascending.
    /// </summary>
    public class ComparteByDistanceFromCenter : IComparer<int>
    {
        float[] map;
        public ComparteByDistanceFromCenter(float[] map)
        {
            this.map = map;
        }

        public int Compare(int a, int b)
        {
            return map[a].CompareTo(map[b]);
        }
    }

    public static int[] OrderByDistanceFromCenter(Vector2[] sites, float[] distanceFromCenterMap)
    {
        List<int> list = new List<int>(sites.Length);
        for (int i = 0; i < sites.Length; i++)
            list.Add(i);
        list.Sort(new ComparteByDistanceFromCenter(distanceFromCenterMap));

        return list.ToArray();
    }

    public float[] DistanceFromCenterMap(Vector2[] sites)
    {
        // Measures from the mean of the sites, so the reference point moves with the layout.
        Vector2 center = GetCenter(sites);
        float[] map = new float[sites.Length];
        for (int i = 0; i < sites.Length; i++)
            map[i] = Vector2.Distance(center, sites[i]);
        return map;
    }


    private static void CompareByDistanceFromCenter (Vector2 center, Vector2 a, Vector2 b)
    {
        Vector2.Distance (center, a).CompareTo(Vector2.Distance(center, b));
    }

    #endregion

    #region Radiuses

    public static float[] GenerateRadiuses(Vector2[] sites, float radiusMin, float radiusMax)
    {
        float[] map = new float[sites.Length];
        for (int i = 0; i < map.Length; i++)
            map[i] = Random.Range(radiusMin, radiusMax);
        return map;
    }

    public static Vector2[] Separation(Vector2[] sites, float[] radiuses, int sepIterations)
    {
        // Fewer than two sites leave no partner to pair with, so the input comes back untouched.
        if (sites.Length < 2)
            return sites;

        int[] paired = new int[sites.Length];

        for (var i = 0; i < sepIterations; i += 1)
        {
            for (var j = 0; j < sites.Length; j += 1)
            {
                // Pairs each site with its nearest other site; several sites may share one
                // partner.
                float minDistance = float.MaxValue;
                int pairIndex = -1;
                for (int k = 0; k < sites.Length; k++)
                {
                    if (j == k) continue;
                    float distance = Vector2.Distance(sites[j], sites[k]);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        pairIndex = k;
                    }
                }
                paired[j] = pairIndex;
            }

            // Moves are applied in order to the live array, so a site moved as someone's partner
            // may move again as j.
            for (var j = 0; j < sites.Length; j++)
            {
                Vector2 p1 = sites[j];
                Vector2 p2 = sites[paired[j]];
                Vector2 direction = p1 - p2;
                Vector2 center = Vector2.Lerp(p1, p2, 0.5f);
                // Each pair is placed again symmetrically about its midpoint, at a separation
                // equal to the sum of the two radii, which also draws together pairs that stood
                // farther apart: radii 1 and 3 at (0,0) and (10,0) end at (3,0) and (7,0).
                float distance = (radiuses[j] + radiuses[paired[j]]) / 2f;
                // Two coincident sites have a zero direction, so both collapse onto their
                // midpoint.
                Vector2 push = direction.normalized * distance;
                p1 = center + push;
                p2 = center - push;
                // Assign sites just like before, but push the points away from each other.
                sites[j] = p1;
                sites[paired[j]] = p2;
            }
        }
        // The input array is changed in place and also returned.
        return sites;
    }

    #endregion

    #region Connectome
    #region 2D map
    /// <summary>
    /// Create n closest neighbours for each site
    /// </summary>
    public static bool[,] ConnectomeByNeighbours(Vector2[] sites, float[,] distmap, int neighbours)
    {
        bool[,] connectome = new bool[sites.Length, sites.Length];

        for (int i = 0; i < sites.Length; i++)
        {
            // Candidates come nearest first, including site i itself at distance zero, which the
            // check below skips.
            List<KeyValuePair<int, float>> sorted = SortedDistances(sites, i);
            int linkedCount = 0;
            for (int j = 0; j < sorted.Count; j++)
            {
                int n = sorted[j].Key;
                // A link already stored from n to i is neither stored again in reverse nor
                // counted, so each pair is recorded once and a site can end up with more than
                // neighbours links in total.
                if (n != i && !connectome[n, i])
                {
                    connectome[i, n] = true;
                    linkedCount++;
                    if (linkedCount >= neighbours)
                        break;
                }
            }
        }

        return connectome;
    }

    /// <summary>
    /// Create connections in the vicinity, within distance
    /// </summary>
    public static bool[,] ConnectomeByRange(Vector2[] sites, float[,] distmap, int range)
    {
        bool[,] connectome = new bool[sites.Length, sites.Length];

        for (int i = 0; i < sites.Length; i++)
        {
            for (int j = 0; j < sites.Length; j++)
            {
                // Strictly below range, and stored in both directions since distmap is symmetric.
                connectome[i, j] = i != j && distmap[i, j] < range;
            }
        }

        return connectome;
    }

    public static void RemoveCrossingEdges(Vector2[] sites, bool[,] connectome)
    {
        for (int i = 0; i < sites.Length; i++)
        {
            for (int n = 0; n < sites.Length; n++)
            {
                if (connectome[i, n])
                {
                    Vector2 a = sites[i];
                    Vector2 b = sites[n];
                    for (int j = 0; j < sites.Length; j++)
                    {
                        for (int m = 0; m < sites.Length; m++)
                        {
                            Vector2 x = sites[j];
                            Vector2 y = sites[m];
                            // Edges sharing an endpoint position never count as crossing, which
                            // also keeps an edge from being tested against itself.
                            if (!connectome[j, m] || a == x || a == y || b == x || b == y)
                                continue;
                            if (IsIntersecting(a, b, x, y))
                            {
                                float aToB = Vector2.Distance(a, b);
                                float xToY = Vector2.Distance(x, y);
                                // The longer of two crossing edges is removed; on equal lengths
                                // edge j,m goes.
                                if (aToB > xToY)
                                    connectome[i, n] = false;
                                else
                                    connectome[j, m] = false;
                            }
                        }
                    }

                }
            }
        }
    }

    public static void RemoveEdgesCrossingThirdPartySites(Vector2[] sites, float[] radiuses, bool[,] connectome)
    {
        for (int i = 0; i < sites.Length; i++)
        {
            for (int n = 0; n < sites.Length; n++)
            {
                if (connectome[i, n])
                {
                    Vector2 a = sites[i];
                    Vector2 b = sites[n];
                    for (int j = 0; j < sites.Length; j++)
                    {
                        Vector2 c = sites[j];
                        // Sites at either endpoint's position are excluded; any other site whose
                        // circle the segment meets removes the edge.
                        if (a == c || b == c)
                            continue;
                        float cradius = radiuses[j];
                        if (IsCrossingSite(c, cradius, a, b))
                        {
                            connectome[i, n] = false;
                            break;
                        }
                    }

                }
            }
        }
    }


    #endregion

    /// <summary>
    /// Each true cell becomes (row, column) in row-major order, so links from
    /// ConnectomeByNeighbours appear once and range links twice.
    /// </summary>
    public static List<Vector2Int> ConnectomeToEdges(bool [,] connectome)
    {
        int count = connectome.GetLength(0);
        List<Vector2Int> edges = new List<Vector2Int>();
        for (int i = 0; i < count; i++)
        {
            for (int n = 0; n < count; n++)
            {
                if (connectome[i, n])
                {
                    edges.Add(new Vector2Int(i, n));
                }
            }

        }
        return edges;
    }

    public static List<Vector2Int> RemoveCrossingEdges(Vector2[] sites, List<Vector2Int> edges)
    {
        // Walking from the end keeps the lower, still unvisited indices in place when RemoveAt(i)
        // runs.
        for (int i = edges.Count - 1; i >= 0; i--)
        {
            Vector2 a = sites[edges[i].x];
            Vector2 b = sites[edges[i].y];
            for (int j = 0; j < edges.Count; j++)
            {
                if (i == j)
                    continue;
                Vector2 x = sites[edges[j].x];
                Vector2 y = sites[edges[j].y];
                if (a == x || a == y || b == x || b == y)
                    continue;
                if (IsIntersecting(a, b, x, y))
                {
                    float aToB = Vector2.Distance(a, b);
                    float xToY = Vector2.Distance(x, y);
                    if (aToB > xToY)
                    {
                        edges.RemoveAt(i);
                        break;
                    }
                    else
                    {
                        edges.RemoveAt(j);
                        // Removing an earlier edge shifts edge i down one slot, so i follows it
                        // and the loop's decrement then moves to the next unchecked edge.
                        if (j < i)
                            i--;
                        break;
                    }
                }
            }
        }
        return edges;
    }

    public static List<Vector2Int> RemoveEdgesCrossingThirdPartySites(Vector2[] sites, int[] radiuses, List<Vector2Int> edges)
    {
        for (int i = edges.Count - 1; i >= 0; i--)
        {
            Vector2 a = sites[edges[i].x];
            Vector2 b = sites[edges[i].y];
            for (int j = 0; j < sites.Length; j++)
            {
                Vector2 c = sites[j];
                if (a == c || b == c)
                    continue;
                int cradius = radiuses[j];
                // Integer radii over an edge list; the first site whose circle the edge meets
                // removes it.
                if (IsCrossingSite(c, cradius, a, b))
                {
                    edges.RemoveAt(i);
                    break;
                }

            }
        }
        return edges;
    }




    #region Utilities
    /// <summary>
    /// https://www.teachoo.com/2477/692/Method-3-If-bear-x-ear-0-lines-intersects-otherwise-not/category/Method-3---using-x-and-y-values/
    /// </summary>
    public static bool IsIntersecting(Vector2 line1point1, Vector2 line1point2, Vector2 line2point1, Vector2 line2point2)
    {
        // The positions along both segments are kept as numerators over one shared denominator, so
        // the 0..1 range tests need no division and their bounds flip when the denominator is
        // negative; touching at an endpoint counts as crossing.
        Vector2 r = line1point2 - line1point1;
        Vector2 s = line2point1 - line2point2;
        Vector2 q = line1point1 - line2point1;
        float tNumerator = s.y * q.x - s.x * q.y;
        float uNumerator = r.x * q.y - r.y * q.x;
        float denominator = r.y * s.x - r.x * s.y;
        if (denominator == 0)
        {
            return false; // lines are parallel
        }
        if (denominator > 0)
        {
            if (tNumerator < 0 || tNumerator > denominator || uNumerator < 0f || uNumerator > denominator)
                return false;
        }
        else if (tNumerator > 0f || tNumerator < denominator || uNumerator > 0f || uNumerator < denominator)
            return false;
        return true;
    }

    public static bool IsCrossingSite(Vector2 center, float radius, Vector2 a, Vector2 b)
    {
        Vector2 intersection1 = Vector2.zero;
        Vector2 intersection2 = Vector2.zero;
        // Intersections lie on the infinite line through a and b, so each is tested against the
        // segment; a missing one is NaN, which fails every comparison and reports false.
        FindLineCircleIntersections(center, radius, a, b, out intersection1, out intersection2);
        if (IsPointOnSegment(intersection1, a, b))
            return true;
        if (IsPointOnSegment(intersection2, a, b))
            return true;
        return false;
    }

    public static bool IsPointOnSegment(Vector2 point, Vector2 a, Vector2 b)
    {
        // A small tolerance, so float rounding in the intersection does not miss the segment.
        var e = 0.0001f;

        // Rejects points outside the segment's bounding box widened by e.
        if ((point.x - Mathf.Max(a.x, b.x)) > e || Mathf.Min(a.x, b.x) - point.x > e ||
            (point.y - Mathf.Max(a.y, b.y)) > e || Mathf.Min(a.y, b.y) - point.y > e)
            return false;

        // The box test has already bounded y here, so only x is checked, which also avoids
        // dividing by a near-zero run below.
        if (Mathf.Abs(b.x - a.x) < e)
        {
            return (Mathf.Abs(a.x - point.x) < e || Mathf.Abs(b.x - point.x) < e);
        }
        if (Mathf.Abs(b.y - a.y) < e)
        {
            return (Mathf.Abs(a.y - point.y) < e || Mathf.Abs(b.y - point.y) < e);
        }

        // Finds the line's x at the point's y and its y at the point's x; matching either within e
        // counts as on the line.
        var xIntersection = a.x + (point.y - a.y) * (b.x - a.x) / (b.y - a.y);
        var yIntersection = a.y + (point.x - a.x) * (b.y - a.y) / (b.x - a.x);

        return Mathf.Abs(point.x - xIntersection) < e || Mathf.Abs(point.y - yIntersection) < e;
    }

    public static int FindLineCircleIntersections(Vector2 center, float radius, Vector2 point1, Vector2 point2, out Vector2 intersection1, out Vector2 intersection2)
    {
        float dx, dy, A, B, C, det, t;

        dx = point2.x - point1.x;
        dy = point2.y - point1.y;

        // Substituting point1 + t·(dx, dy) into the circle equation gives A·t² + B·t + C = 0, with
        // t unbounded: center (0,0), radius 1 and points (-2,0), (2,0) give A 16, B -16, C 3, det
        // 64, then t 0.75 and 0.25, hitting (1,0) and (-1,0).
        A = dx * dx + dy * dy;
        B = 2 * (dx * (point1.x - center.x) + dy * (point1.y - center.y));
        C = (point1.x - center.x) * (point1.x - center.x) + (point1.y - center.y) * (point1.y - center.y) - radius * radius;

        det = B * B - 4 * A * C;
        t = 0;

        // A near zero means the two points coincide and define no line.
        if ((A <= float.Epsilon) || (det < 0))
        {
            // No real solutions.
            intersection1 = new Vector2(float.NaN, float.NaN);
            intersection2 = new Vector2(float.NaN, float.NaN);
            return 0;
        }
        else if (det == 0)
        {
            // One solution.
            t = -B / (2 * A);
            intersection1 = new Vector2(point1.x + t * dx, point1.y + t * dy);
            intersection2 = new Vector2(float.NaN, float.NaN);
            return 1;
        }
        else
        {
            // Two solutions.
            t = (-B + Mathf.Sqrt(det)) / (2 * A);
            intersection1 = new Vector2(point1.x + t * dx, point1.y + t * dy);
            t = (-B - Mathf.Sqrt(det)) / (2 * A);
            intersection2 = new Vector2(point1.x + t * dx, point1.y + t * dy);
            return 2;
        }
    }

    public static void Encircle(Vector2[] points)
    {
        // Sorting a copy leaves the caller's array order unchanged.
        List<Vector2> list = new List<Vector2>(points);
        Vector2 center = Vector2.zero;
        foreach (Vector2 p in points)
            center += p;
        center /= points.Length;

        // Orders points by angle around their mean, from -π to π, breaking ties by distance from
        // the mean.
        list.Sort(delegate (Vector2 a, Vector2 b)
        {
            float xa = a.x - center.x;
            float ya = a.y - center.y;
            float angleA = Mathf.Atan2(ya, xa);
            float xb = b.x - center.x;
            float yb = b.y - center.y;
            float angleB = Mathf.Atan2(yb, xb);
            if (angleA == angleB) 
            {
                float distSqA = xa * xa + ya * ya;
                float distSqB = xb * xb + yb * yb;
                return distSqA.CompareTo(distSqB);
            }
            return angleA.CompareTo(angleB);
        }
        );

        for (int i = 0; i < list.Count; i++)
        {
            Vector2 ipoint = list[i];
            Vector2 jpoint = list[(i + 1) % list.Count];
            // Each line lasts 0.1 seconds, and the index wraps so the last point joins the first
            // to close the loop.
            Debug.DrawLine(ipoint, jpoint, Color.yellow, 0.1f);
        }

    }

    public static List<KeyValuePair<int, float>> SortedDistances(Vector2[] sites, int site)
    {
        List<KeyValuePair<int, float>> distances = new List<KeyValuePair<int, float>>();
        for (int i = 0; i < sites.Length; i++)
        {
            float distance = Vector2.Distance(sites[site], sites[i]);
            distances.Add(new KeyValuePair<int, float>(i, distance));
        }
        // Site itself is included at distance zero; List.Sort is unstable, so equal distances come
        // in no set order.
        distances.Sort((KeyValuePair<int, float> a, KeyValuePair<int, float> b) => a.Value.CompareTo(b.Value));
        return distances;
    }

    public static float[,] DistanceMap(Vector2[] sites)
    {
        // Full symmetric table with zeros on the diagonal, measuring every pair twice.
        float[,] distmap = new float[sites.Length, sites.Length];

        for (int i = 0; i < sites.Length; i++)
        {
            for (int j = 0; j < sites.Length; j++)
            {
                distmap[i, j] = Vector2.Distance(sites[i], sites[j]);
            }
        }

        return distmap;
    }

    #endregion

    #endregion

    /// <summary>
    /// Names the two axes the 2D coordinates map to; XY keeps them as x and y.
    /// </summary>
    public enum Plane3D { XY, XZ, YZ }
}
