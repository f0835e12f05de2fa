/*
 * Makes the attached UISprite pixel-perfect once on Awake, then removes itself.
 */
using UnityEngine;

public class GuiMakePixelPerfect : MonoBehaviour
{
    #region Monobehaviour methods

    private void Awake()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.MakePixelPerfect();
        }
        // Only this component is destroyed; the game object and sprite remain.
        Destroy(this);
    }

    #endregion
}
