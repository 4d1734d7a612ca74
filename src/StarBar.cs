using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the player's star count for a short while.
/// </summary>
public class StarBar : MonoBehaviour
{
    public SpriteText m_starCountText;
    public float m_fDisplayDuration = 2.0f;

    public IEnumerator Show()
    {
        gameObject.SetActiveRecursively(true);
        if (m_starCountText != null)
            m_starCountText.Text = "x" + GameSingleton.Instance.context.GetPlayerStarCount();

        yield return new WaitForSeconds(m_fDisplayDuration);

        gameObject.SetActiveRecursively(false);
    }
}
