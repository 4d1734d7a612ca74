/*
 * Holds an inspector-set array of decor materials for other code to read.
 */
using UnityEngine;

public class MaterialBox : MonoBehaviour
{
    public Material[] decorMatArray;
}
