using UnityEngine;

/// <summary>
/// The car's customisable parts: its brake lights take the material of the current id.
/// </summary>
public class lwCar_Custom : MonoBehaviour
{
    public Renderer m_brakeLightsRenderer;

    CarCustom m_carCustom = null;

    // Null takes the shared catalogue.
    public void UpdateMaterials(CarCustom carCustom)
    {
        m_carCustom = (carCustom != null) ? carCustom : AssetHolder.get().GetCarCustom();
    }

    public void UpdateCustom()
    {
        if (m_carCustom == null)
            UpdateMaterials(null);

        int nId = GameSingleton.Instance.context.GetCurrentCarBrakeLightsId();
        if (m_brakeLightsRenderer != null && nId >= 0 && nId < m_carCustom.m_brakeLightsMatArray.Length)
            m_brakeLightsRenderer.sharedMaterials = new Material[] { m_carCustom.m_brakeLightsMatArray[nId] };
    }
}
