/*
 * Builds flat rectangular grid meshes in the local XZ plane, centred on the origin, for a
 * component that needs a MeshFilter and MeshRenderer and also runs in the editor. Each of the two
 * builders fills a given Mesh, or a newly created one, with a lattice of vertices and UVs spanning
 * 0 to 1. It joins every grid cell with two triangles and then has Unity recompute normals from
 * those triangles. CreateMesh2 also writes a fixed tangent per vertex and has a back-face path
 * behind a local flag.
 */
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class ProceduralPlane : MonoBehaviour {
	
	public Vector2 resolution = new Vector2(20, 20);
	public float scale = 1;
	
	private void Awake() {
		
	}
	
	private void UpdateMesh() {
	}
	
	/// <summary>
	/// size is read as cells per side, clamped to at least 2, so each side has cells + 1 vertices:
	/// (20, 20) gives 21 × 21 = 441 vertices and 20 × 20 × 6 = 2400 indices.
	/// </summary>
	Mesh CreateMesh2(Mesh mesh, Vector2 size, float width, float length){
		if (mesh == null) {
            mesh = new Mesh();
            mesh.name = "ProceduralPlane";
        }

        var offsetSize = Vector2.zero;
        bool doubleSided = false;
        
		// Calculate the number of vertices
        int resX = (int)Mathf.Max(2, size.x);
        int resY = (int)Mathf.Max(2, size.y);
        int planeWidth = resX + 1; // Number of vertices wide plane needs
        int planeLength = resY + 1; // Number of vertices long plane needs

        // Get tri count (3 points of 2 tris per grid square)
        int tris = resX * resY * 6;

        // Double tri count if double sided
        if (doubleSided) {
            tris *= 2;
        }

        // Total vertice count needed for 2D plane
        int vertCount = planeWidth * planeLength;

        // Create new vertand tri arrays
        Vector3[] newVerts = new Vector3[vertCount];
        Vector2[] newUVs = new Vector2[vertCount];
        int[] newTris = new int[tris];

        // Generate tangents
        Vector4[] tangents = new Vector4[vertCount];
        Vector4 tangent = new Vector4(1f, 0f, 0f, -1f);
        
        // Vert pos value
        int i = 0;

        // Texture UV scale value
        float uvScaleX = 1f / resX;
        float uvScaleY = 1f / resY;

        // Dimension scale value for each quad on the grid
        float scaleX = width / resX;
        // With width 10 and 20 cells, scaleX is 0.5, so x = 0 lands at -5 and x = 20 at +5.
        float scaleY = length / resY;

        // Loop through vertices and create 2D plane
        for (float y = 0f; y < planeLength; y++) {
            // Vertices are written row by row, Z outer and X inner, so column x of row y has index
            // y * planeWidth + x; the index loops below rely on that.
            for (float x = 0f; x < planeWidth; x++) {

                // Build vertex positions
                newVerts[i] = new Vector3(x * scaleX - width / 2f - offsetSize.x, 0f,
                    y * scaleY - length / 2f - offsetSize.y);
                tangents[i] = tangent;
                newUVs[i++] = new Vector2(x * uvScaleX, y * uvScaleY);// Build uv position
            }
        }

        // Build vertex order (tri points)
        i = 0;
        for (int y = 0; y < resY; y++) {
            for (int x = 0; x < resX; x++) {

                // Lower-left, the vertex one row up, then lower-right: seen from +Y this runs
                // clockwise, which Unity draws as the front face.
                newTris[i] = (y * planeWidth) + x;
                newTris[i + 1] = ((y + 1) * planeWidth) + x;
                newTris[i + 2] = (y * planeWidth) + x + 1;

                newTris[i + 3] = ((y + 1) * planeWidth) + x;
                newTris[i + 4] = ((y + 1) * planeWidth) + x + 1;
                newTris[i + 5] = (y * planeWidth) + x + 1;
                i += 6;
            }

            // Create back side
            if (doubleSided) {
                for (int x = 0; x < resX; x++) {

                    newTris[i] = (y * planeWidth) + x;
                    newTris[i + 1] = (y * planeWidth) + x + 1;
                    newTris[i + 2] = ((y + 1) * planeWidth) + x;

                    newTris[i + 3] = ((y + 1) * planeWidth) + x;
                    newTris[i + 4] = (y * planeWidth) + x + 1;
                    newTris[i + 5] = ((y + 1) * planeWidth) + x + 1;
                    i += 6;
                }
            }
        }

        // Return new plane
        mesh.vertices = newVerts;
        mesh.uv = newUVs;
        // Vertices are assigned first because Unity rejects triangle indices beyond the current
        // vertex count.
        mesh.triangles = newTris;
        mesh.tangents = tangents;

        // Recalculate the normals
        mesh.RecalculateNormals();

        return mesh;
	}

    /// <summary>
    /// Vertices per side are size + 1, clamped to at least 3, which keeps columns - 1 and rows - 1
    /// above zero in the divisions below.
    /// </summary>
    Mesh CreateMesh(Mesh mesh, Vector2 size, float width, float length) {

        if (mesh == null) {
            mesh = new Mesh();
            mesh.name = "ProceduralPlane";
        }

        //create the vertex buffers
        int columns = Mathf.Max(3, (int) size.x + 1);
        int rows = Mathf.Max(3, (int) size.y + 1);

        Vector3[] vertices = new Vector3[columns * rows];

        for (int z = 0; z < rows; z++) {
            float posZ = (0.5f - (float)z / (float)(rows - 1)) * length;
            
            for (int x = 0; x < columns; x++) {
                // X runs from +width/2 at x = 0 down to -width/2; with 21 columns and width 10, x
                // = 5 gives (0.5 - 0.25) × 10 = 2.5.
                float posX = (0.5f - (float)x / (float)(columns - 1)) * width;
                vertices[x + z * columns] = new Vector3(posX, 0, posZ);
            }
        }

        Vector3[] normals = new Vector3[vertices.Length];
        for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.up;

        Vector2[] uvs = new Vector2[vertices.Length];
        for (int z = 0; z < rows; z++) {
            for (int x = 0; x < columns; x++) {
                uvs[x + z * columns] = new Vector2((float)x / (float)(columns - 1), (float)z / (float)(rows - 1));
            }
        }

        //build the indices
        int indexCount = (columns - 1) * (rows - 1);
        int[] indices = new int[indexCount * 6];

        int index = 0;
        for (int i = 0; i < indexCount; i++) {

            int xNUm = i % (columns - 1);
            int yNum = (i / (columns - 1));
            // With 21 columns, cell 25 is column 5, row 1, so its lowest-index corner is v = 5 +
            // 21 = 26.
            int v = xNUm + yNum * columns;

            indices[index++] = v + columns + 1;
            indices[index++] = v + 1;
            indices[index++] = v;

            indices[index++] = v + columns;
            indices[index++] = v + columns + 1;
            indices[index++] = v;
        }

        // Send this mesh back out
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = indices;
        // This replaces the up normals set above with ones derived from the triangles.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        return mesh;
    }
}
