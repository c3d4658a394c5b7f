/*
 * Writes per-vertex colors into the MeshFilter's shared mesh, so every object using that mesh
 * shows them. The color and alpha setters change globalColor and push it immediately. With
 * setAllToGlobal every vertex gets globalColor; otherwise vertexColors is written as it stands. It
 * also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode] 

public class CustomSprite : MonoBehaviour 
{
    public Color[] vertexColors;
    public Color color{set{globalColor = value;UpdateVertexColors();} get{return globalColor;}}
    public float alpha{set{globalColor.a = value;UpdateVertexColors();} get{return globalColor.a;}}
    public Mesh thisMesh;
    public bool setAllToGlobal = false;
    public Color globalColor;
    public bool updateOnEnable;

    void OnEnable()
    { 
        if (!updateOnEnable)
            return;
     
        UpdateVertexColors();
    }

    public void Init()
    {
        thisMesh = GetComponent<MeshFilter>().sharedMesh;
        thisMesh.MarkDynamic();
    }

    public void GetVertexColors()
    { 
        if (thisMesh == null)
            Init();
        // Sizes the array to one entry per vertex, as mesh.colors requires. Entries start as the
        // default Color.
        vertexColors = new Color[thisMesh.vertices.Length];
    }
  
    public void UpdateVertexColors()
    {
        if (thisMesh == null)
            Init();

        if (setAllToGlobal)
        {
            for (int i=0;i<vertexColors.Length;i++)
            {
                vertexColors[i]=globalColor;
            }
        }

        thisMesh.colors = vertexColors;
    }

}
