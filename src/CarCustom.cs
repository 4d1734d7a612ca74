/*
 * Holds the brake-light materials. Scenes registers the CarCustom asset with six of them, named
 * BrakeLights0 to BrakeLights5.
 */
using UnityEngine;

public class CarCustom : MonoBehaviour
{
    public Material[] m_brakeLightsMatArray;
}
