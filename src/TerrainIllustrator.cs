/*
 * Builds flat-colored 2D meshes in five depth layers under a mountain's outline, as child objects
 * of the terrain container. ConfigureColors fills the layer table that every other method reads,
 * so it must run first. IllustrateMountain offsets each outline point per layer into the shared
 * terrainVerts grid. It then builds one mesh per layer from that grid, rounding each interior
 * corner with an arc, and hands the list to the mountain. The starting platform gets one plain
 * quad per layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LibraMage;
using LibraMage.Results;

public class TerrainIllustrator : MonoBehaviour
{
    public static TerrainIllustrator Instance;

    /// <summary>
    /// Set in Awake to minus twice the camera's orthographic size; a size of 5 gives -10.
    /// </summary>
    public float CAMERA_BOTTOM_LIMIT;

    // Layers
    public const float FIRST_LAYER_DEPTH = 0f;
    public const float SECOND_LAYER_DEPTH = 0.04f;
    public const float THIRD_LAYER_DEPTH = 0.2f;
    public const float FOURTH_LAYER_DEPTH = 1.2f;
    public const float FIFTH_LAYER_DEPTH = 2.4f;

    /// <summary>
    /// One band of terrain: its depth offset, vertex color, z position, and column index into
    /// terrainVerts.
    /// </summary>
    private struct Layer
    {
        public float depth;
        public Color color;
        public float zIndex;
        public int layerIndex;
    }

    // Mesh parameters
    private const int NUM_VERTS_ON_CORNERS = 10;
    /// <summary>
    /// Each mountain and platform mesh is filled from its outline down to this y.
    /// </summary>
    public const float BOTTOM_LIMIT = -100f;

    /// <summary>
    /// Radius of the arc that replaces each interior outline corner.
    /// </summary>
    private float cornerRadius = 0.67f;

    // Configuration
    public Material material;

    // References
    public GameObject terrainContainer = null;
    public GameObject illustrationLayerPrefab = null;

    // Variables
    private Mesh lastGeneratedMesh;

    /// <summary>
    /// Filled only by ConfigureColors, so illustrating before that call fails on a null array.
    /// </summary>
    private Layer[] layers;
    /// <summary>
    /// Indexed [point][layer]; the mesh builders read it through this field rather than taking it
    /// as a parameter.
    /// </summary>
    private Vector2[][] terrainVerts;
    /// <summary>
    /// False until a mountain finishes; once true, points 0 and 1 of later mountains get a fixed
    /// +65° slant.
    /// </summary>
    private bool isNotFirstMountain;

    // Cached objects
    private List<Mesh> startingPlatformMeshes;
    public List<Mesh> StartingPlatformMeshes { get { return startingPlatformMeshes; } }

    private void Awake()
    {
        Instance = this;
        CAMERA_BOTTOM_LIMIT = -Camera.main.orthographicSize * 2;
    }

    public void InitializeIllustration()
    {
        ConfigureColors();
        // The next mountain starts like the first, and any layer builds still in flight are
        // dropped.
        isNotFirstMountain = false;

        StopAllCoroutines();
    }

    public void ConfigureColors()
    {
        ColorScheme colorScheme = ColorSchemeManager.Instance.ColorScheme;

        layers = new Layer[5];
        // Layers 0 and 1 sit at container z +0.05 and +0.04, layers 2 to 4 at -1, -2 and -3.
        layers[0] = new Layer { depth = FIRST_LAYER_DEPTH, color = colorScheme.TerrainFirstColor, zIndex = terrainContainer.transform.position.z + 0.05f, layerIndex = 0 };
        layers[1] = new Layer { depth = SECOND_LAYER_DEPTH, color = colorScheme.TerrainSecondColor, zIndex = terrainContainer.transform.position.z + SECOND_LAYER_DEPTH , layerIndex = 1 };
        layers[2] = new Layer { depth = THIRD_LAYER_DEPTH, color = colorScheme.TerrainThirdColor, zIndex = terrainContainer.transform.position.z - 1f, layerIndex = 2 };
        layers[3] = new Layer { depth = FOURTH_LAYER_DEPTH, color = colorScheme.TerrainFourthColor, zIndex = terrainContainer.transform.position.z - 2f, layerIndex = 3 };
        layers[4] = new Layer { depth = FIFTH_LAYER_DEPTH, color = colorScheme.TerrainFifthColor, zIndex = terrainContainer.transform.position.z - 3f, layerIndex = 4 };
    }

    public void IllustrateMountain(Mountain mountain, float[] abscissas, float[] ordinates, float peakOrdinate, bool illustrateImmediately = false)
    {
        StartCoroutine(IllustrateMountainCoroutine(mountain, abscissas, ordinates, peakOrdinate, illustrateImmediately));
    }

    private IEnumerator IllustrateMountainCoroutine(Mountain mountain, float[] abscissas, float[] ordinates, float peakOrdinate, bool illustrateImmediately)
    {
        if (abscissas.Length != ordinates.Length)
            throw new System.Exception("Exception: Abscissas and ordinates arrays must have the same length.");

        int numPoints = abscissas.Length;

        // Build terrain data

        // First compute the angle for each outer point
        terrainVerts = new Vector2[numPoints][];
        for(int i = 0; i < numPoints; i++)
        {
            terrainVerts[i] = new Vector2[layers.Length];
            Vector2 P1 = new Vector2(abscissas[i], ordinates[i]);

            float angle = 0f;
            // Points 0 and 1 of a follow-on mountain get +65°, interior points ±45°, and every
            // remaining point, including point 0 of the first mountain and the last two, -65°.
            if(i <= 1 && isNotFirstMountain)
            {
                angle = 65f * Mathf.Deg2Rad;
            }
            else if(i > 0 && i < numPoints - 2)
            {
                Vector2 P0 = new Vector2(abscissas[i - 1], ordinates[i - 1]);
                Vector2 P2 = new Vector2(abscissas[i + 1], ordinates[i + 1]);

                Vector2 P1P0 = P0 - P1;
                Vector2 P1P2 = P2 - P1;
                // For P0 = P1 + (-1, 0) and P2 = P1 + (1, 1) the directions are π and π/4,
                // averaging about 1.96; that is positive and above π/2, so mul is 1 and the point
                // gets +45°.
                float avgLineAngle = (Mathf.Atan2(P1P0.y, P1P0.x) + Mathf.Atan2(P1P2.y, P1P2.x)) / 2f;
                int mul = (Mathf.Abs(avgLineAngle) < Mathf.PI / 2 && avgLineAngle < 0f) || (Mathf.Abs(avgLineAngle) > Mathf.PI / 2 && avgLineAngle > 0f) ? 1 : -1;
                angle = (45f * mul) * Mathf.Deg2Rad;
            } else if(i <= numPoints - 1)
            {
                angle = (-65f) * Mathf.Deg2Rad;
            }

            for (int l = 0; l < layers.Length; l++)
            {
                // Layers 3 and 4 at a point within 0.01 of the peak height use a quarter of the
                // angle: 45° becomes 11.25°, so layer 3 (depth 1.2) shifts about 0.24 instead of
                // 1.2.
                float extraAngleFactor = l > 2 && (Mathf.Abs(ordinates[i] - peakOrdinate) <= 0.01f) ? 0.25f : 1f;
                // Shift is tan(angle) × depth: at 45° and depth 0.2 the point moves 0.2 along x
                // and 0.2 down.
                float layerVertX = P1.x + Mathf.Tan(angle * extraAngleFactor) * layers[l].depth;
                float layerVertY = P1.y - layers[l].depth;

                terrainVerts[i][l] = new Vector2(layerVertX, layerVertY);
            }
        }

        // Generate mesh
        List<Mesh> meshes = new List<Mesh>();
        for (int l = 0; l < layers.Length; l++)
        {
            GameObject newLayer = Instantiate(illustrationLayerPrefab, terrainContainer.transform);
            newLayer.name = "Layer" + l;
            Vector3 position = newLayer.transform.position;
            position.z = layers[l].zIndex;
            newLayer.transform.position = position;

            MeshFilter meshFilter = newLayer.AddComponent<MeshFilter>();
            // With illustrateImmediately nothing yields, so Unity runs the whole coroutine inside
            // StartCoroutine and all layers exist when IllustrateMountain returns.
            if (illustrateImmediately)
                GenerateMesh(layers[l], numPoints);
            else
                yield return StartCoroutine(GenerateMeshCoroutine(layers[l], numPoints, illustrateImmediately));
            // Read right away because the builders hand back their mesh only through
            // lastGeneratedMesh, which the next layer's build overwrites.
            meshes.Add(lastGeneratedMesh);
            meshFilter.mesh = lastGeneratedMesh;

            MeshRenderer meshRenderer = newLayer.AddComponent<MeshRenderer>();
            meshRenderer.material = material;

            if (!illustrateImmediately)
                yield return null;
        }
        mountain.Meshes = meshes;

        isNotFirstMountain = true;
    }

    private void GenerateMesh(Layer layer, int numPoints)
    {
        Mesh mesh = new Mesh();
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();

        // First point
        verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, terrainVerts[0][layer.layerIndex].y - layer.depth, 0));
        // Placeholder slot: with the top at index 0 and bottom at 2, the first corner's bridging
        // offsets (17 - 17 and 17 - 15) land on 0 and 2, and no triangle uses index 1.
        verts.Add(Vector3.zero);
        verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, BOTTOM_LIMIT, 0));
        for (int i = 1; i < numPoints - 1; i++)
        {
            // terrainVerts already holds y minus depth, so subtracting depth again puts each
            // layer's outline 2 × depth below the surface, matching the starting platform's depth
            // * 2.
            Vector2 P1 = new Vector2(terrainVerts[i][layer.layerIndex].x, terrainVerts[i][layer.layerIndex].y - layer.depth);
            Vector2 P0 = new Vector2(terrainVerts[i-1][layer.layerIndex].x, terrainVerts[i-1][layer.layerIndex].y - layer.depth);
            Vector2 P2 = new Vector2(terrainVerts[i+1][layer.layerIndex].x, terrainVerts[i+1][layer.layerIndex].y - layer.depth);

            // The corner at P1 becomes an arc of radius cornerRadius from the result's first
            // intersection point to its second, around the returned center.
            TangentCircleResult tangentCircleResult = LibraMageUtils.GetCircleTangentToTwoLines(P1, P0, P2, cornerRadius);

            // Update points for circle generation
            P0 = tangentCircleResult.FirstIntersectionPoint;
            P2 = tangentCircleResult.SecondIntersectionPoint;

            Vector2 C = tangentCircleResult.Circle.Center;

            Vector2 CP0 = P0 - C;
            Vector2 CP2 = P2 - C;

            // Snapping gives exact angles on axis-aligned offsets: CP0 = (0.67, -0.001) would give
            // atan2 ≈ -0.0015, normalized to about 6.28; snapped, it gives 0.
            if (Mathf.Abs(CP0.x) <= 0.01f) CP0.x = 0f;
            if (Mathf.Abs(CP0.y) <= 0.01f) CP0.y = 0f;
            if (Mathf.Abs(CP2.x) <= 0.01f) CP2.x = 0f;
            if (Mathf.Abs(CP2.y) <= 0.01f) CP2.y = 0f;

            float CP0Angle = NormalizeAngle(Mathf.Atan2(CP0.y, CP0.x));
            float CP2Angle = NormalizeAngle(Mathf.Atan2(CP2.y, CP2.x));

            // The sweep is cut into 11 steps, so the 10 arc points skip both ends, which P0 and P2
            // supply.
            float angleIncrement = (CP2Angle - CP0Angle) / (NUM_VERTS_ON_CORNERS + 1);

            // Each corner appends 14 vertices in this order; the triangle offsets below depend on
            // it.
            verts.Add(new Vector3(P0.x, P0.y, 0));
            for (int j = 0; j < NUM_VERTS_ON_CORNERS; j++)
                verts.Add(new Vector3(C.x + cornerRadius * Mathf.Cos(CP0Angle + angleIncrement * (j + 1)), C.y + cornerRadius * Mathf.Sin(CP0Angle + angleIncrement * (j + 1))));
            verts.Add(new Vector3(P2.x, P2.y, 0));
            verts.Add(new Vector3(P0.x, BOTTOM_LIMIT, 0));
            verts.Add(new Vector3(P2.x, BOTTOM_LIMIT, 0));

            int vertCount = verts.Count;
            // Relative to vertCount: -14 is P0, -13 to -4 the arc, -3 P2, -2 P0's bottom, -1 P2's
            // bottom.
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 4);
            tris.Add(vertCount - 1);
            tris.Add(vertCount - 2);
            // Fans from P2's bottom across each neighbouring pair from P2 back to P0, covering the
            // space under the arc; j runs 3 to 13.
            for (int j = 3; j < (NUM_VERTS_ON_CORNERS + 4); j++)
            {
                tris.Add(vertCount - 1);
                tris.Add(vertCount - j - 1);
                tris.Add(vertCount - j);
            }
            // These two triangles bridge to the previous block: -17 is its P2 and -15 its bottom,
            // joining them to this P0.
            tris.Add(vertCount - 2);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 7);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 4);
            tris.Add(vertCount - 2);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 5);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 7);
        }
        verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, terrainVerts[numPoints - 1][layer.layerIndex].y - layer.depth, 0));
        verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, BOTTOM_LIMIT, 0));

        // Closes the strip between the last corner's P2 (-5) and P2 bottom (-3) and the last
        // point's top (-2) and bottom (-1); with only two points these fall on the first point's
        // top and bottom.
        tris.Add(verts.Count - 1);
        tris.Add(verts.Count - 5);
        tris.Add(verts.Count - 2);
        tris.Add(verts.Count - 2);
        tris.Add(verts.Count - 3);
        tris.Add(verts.Count - 5);

        mesh.vertices = verts.ToArray();
        mesh.triangles = tris.ToArray();

        // Every vertex takes the layer color, so each band carries a single color.
        Color[] colors = new Color[mesh.vertexCount];
        for (int i = 0; i < colors.Length; i++)
            colors[i] = layer.color;
        mesh.colors = colors;

        lastGeneratedMesh = mesh;
    }

    /// <summary>
    /// Builds the same mesh as GenerateMesh, but when illustrating gradually it pauses a frame
    /// after every 50 corners.
    /// </summary>
    private IEnumerator GenerateMeshCoroutine(Layer layer, int numPoints, bool illustrateImmediately)
    {
        Mesh mesh = new Mesh();
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();

        // First point
        verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, terrainVerts[0][layer.layerIndex].y - layer.depth, 0));
        verts.Add(Vector3.zero);
        verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, BOTTOM_LIMIT, 0));
        int numPointsSinceLastYielded = 0;
        for (int i = 1; i < numPoints - 1; i++)
        {
            Vector2 P1 = new Vector2(terrainVerts[i][layer.layerIndex].x, terrainVerts[i][layer.layerIndex].y - layer.depth);
            Vector2 P0 = new Vector2(terrainVerts[i - 1][layer.layerIndex].x, terrainVerts[i - 1][layer.layerIndex].y - layer.depth);
            Vector2 P2 = new Vector2(terrainVerts[i + 1][layer.layerIndex].x, terrainVerts[i + 1][layer.layerIndex].y - layer.depth);

            TangentCircleResult tangentCircleResult = LibraMageUtils.GetCircleTangentToTwoLines(P1, P0, P2, cornerRadius);

            // Update points for circle generation
            P0 = tangentCircleResult.FirstIntersectionPoint;
            P2 = tangentCircleResult.SecondIntersectionPoint;

            Vector2 C = tangentCircleResult.Circle.Center;

            Vector2 CP0 = P0 - C;
            Vector2 CP2 = P2 - C;

            if (Mathf.Abs(CP0.x) <= 0.01f) CP0.x = 0f;
            if (Mathf.Abs(CP0.y) <= 0.01f) CP0.y = 0f;
            if (Mathf.Abs(CP2.x) <= 0.01f) CP2.x = 0f;
            if (Mathf.Abs(CP2.y) <= 0.01f) CP2.y = 0f;

            float CP0Angle = NormalizeAngle(Mathf.Atan2(CP0.y, CP0.x));
            float CP2Angle = NormalizeAngle(Mathf.Atan2(CP2.y, CP2.x));

            float angleIncrement = (CP2Angle - CP0Angle) / (NUM_VERTS_ON_CORNERS + 1);

            verts.Add(new Vector3(P0.x, P0.y, 0));
            for (int j = 0; j < NUM_VERTS_ON_CORNERS; j++)
                verts.Add(new Vector3(C.x + cornerRadius * Mathf.Cos(CP0Angle + angleIncrement * (j + 1)), C.y + cornerRadius * Mathf.Sin(CP0Angle + angleIncrement * (j + 1))));
            verts.Add(new Vector3(P2.x, P2.y, 0));
            verts.Add(new Vector3(P0.x, BOTTOM_LIMIT, 0));
            verts.Add(new Vector3(P2.x, BOTTOM_LIMIT, 0));

            int vertCount = verts.Count;
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 4);
            tris.Add(vertCount - 1);
            tris.Add(vertCount - 2);
            for (int j = 3; j < (NUM_VERTS_ON_CORNERS + 4); j++)
            {
                tris.Add(vertCount - 1);
                tris.Add(vertCount - j - 1);
                tris.Add(vertCount - j);
            }
            tris.Add(vertCount - 2);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 7);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 4);
            tris.Add(vertCount - 2);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 5);
            tris.Add(vertCount - NUM_VERTS_ON_CORNERS - 7);

            numPointsSinceLastYielded++;
            if (!illustrateImmediately && numPointsSinceLastYielded >= 50)
            {
                numPointsSinceLastYielded = 0;
                yield return null;
            }
        }
        verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, terrainVerts[numPoints - 1][layer.layerIndex].y - layer.depth, 0));
        verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, BOTTOM_LIMIT, 0));

        tris.Add(verts.Count - 1);
        tris.Add(verts.Count - 5);
        tris.Add(verts.Count - 2);
        tris.Add(verts.Count - 2);
        tris.Add(verts.Count - 3);
        tris.Add(verts.Count - 5);

        mesh.vertices = verts.ToArray();
        mesh.triangles = tris.ToArray();

        Color[] colors = new Color[mesh.vertexCount];
        for (int i = 0; i < colors.Length; i++)
            colors[i] = layer.color;
        mesh.colors = colors;

        lastGeneratedMesh = mesh;
    }

    public void IllustrateStartingPlatform(float[] abscissas, float[] ordinates)
    {
        // Replaced on every call; each layer gets a child object at its z and a quad built from
        // the first two points.
        startingPlatformMeshes = new List<Mesh>();
        for(int l = 0; l < layers.Length; l++)
        {
            GameObject newLayer = Instantiate(illustrationLayerPrefab, terrainContainer.transform);
            newLayer.name = "StartingPlatformLayer" + l;
            Vector3 position = newLayer.transform.position;
            position.z = layers[l].zIndex;
            newLayer.transform.position = position;

            MeshFilter meshFilter = newLayer.AddComponent<MeshFilter>();
            meshFilter.mesh = GenerateStartingPlatformMesh(abscissas, ordinates, layers[l]);
            startingPlatformMeshes.Add(meshFilter.mesh);

            MeshRenderer meshRenderer = newLayer.AddComponent<MeshRenderer>();
            meshRenderer.material = material;
        }
    }

    private Mesh GenerateStartingPlatformMesh(float[] abscissas, float[] ordinates, Layer layer)
    {
        Mesh mesh = new Mesh();
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();

        // Only indices 0 and 1 of the arrays are read: a top edge 2 × depth below them and a
        // bottom at BOTTOM_LIMIT.
        verts.Add(new Vector3(abscissas[0], ordinates[0] - (layer.depth * 2), 0));
        verts.Add(new Vector3(abscissas[0], BOTTOM_LIMIT, 0));
        verts.Add(new Vector3(abscissas[1], ordinates[1] - (layer.depth * 2), 0));
        verts.Add(new Vector3(abscissas[1], BOTTOM_LIMIT, 0));

        tris.Add(0);
        tris.Add(2);
        tris.Add(1);
        tris.Add(2);
        tris.Add(3);
        tris.Add(1);

        mesh.vertices = verts.ToArray();
        mesh.triangles = tris.ToArray();

        Color[] colors = new Color[mesh.vertexCount];
        for (int i = 0; i < colors.Length; i++)
            colors[i] = layer.color;

        mesh.colors = colors;

        return mesh;
    }

    /// <summary>
    /// Moves atan2 results in [-π, 0) up by 2π, so -π/2 becomes 3π/2 and no angle is negative when
    /// the corner sweep subtracts them.
    /// </summary>
    private float NormalizeAngle(float angle)
    {
        if (angle < 0f && angle >= -Mathf.PI)
            angle += 2 * Mathf.PI;

        return angle;
    }
}
