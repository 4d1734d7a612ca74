/*
 * On start, gives its own renderer a copy of each shared material with the shader found under the
 * name Wireframe, leaving the originals unchanged; an object without a renderer is left alone.
 */
using UnityEngine;

/// <summary>
/// Draws its object's materials with the wireframe shader.
/// </summary>
public class WireFrame : MonoBehaviour
{
    void Start()
    {
        Renderer rd = renderer;
        if (rd == null)
            return;

        Shader wireframe = Shader.Find("Wireframe");
        Material[] materials = new Material[rd.sharedMaterials.Length];
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i] = new Material(rd.sharedMaterials[i]);
            materials[i].shader = wireframe;
        }
        rd.sharedMaterials = materials;
    }
}
