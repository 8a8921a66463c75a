using UnityEngine;

[ExecuteInEditMode]
public class VertexColors : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // sharedMesh edits the mesh asset itself, affecting every user of it, and runs in edit
        // mode too.
        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
        Vector3[] vertices = mesh.vertices;
        Color[] colors = new Color[vertices.Length];

        for(int i = 0; i < vertices.Length; i++)
        {
            // Blue at the first vertex shading toward red; the last is just short of full red
            // since i never reaches Length.
            colors[i] = Color.Lerp(Color.blue, Color.red, (float)i / vertices.Length);
        }

        mesh.colors = colors;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
