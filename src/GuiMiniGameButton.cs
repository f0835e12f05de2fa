/*
 * When isClosed is set, Awake swaps the attached image button's sprites for the closed variants;
 * otherwise the button keeps the sprites it was configured with.
 */
using UnityEngine;

public class GuiMiniGameButton : MonoBehaviour
{
    // public fields
    public string miniGameName;
    #region private fields

    private UIImageButton m_imageButton;

    #endregion

    #region public fields


    public string normalSpriteCloseName;
    public string pressedSpriteCloseName;
    public bool isClosed = true;

    #endregion

    #region Monobehaviour methods

    private void Awake()
    {
        m_imageButton = GetComponent<UIImageButton>();
        if (isClosed)
        {
            m_imageButton.normalSprite = normalSpriteCloseName;
            // Hover reuses the normal closed sprite, so a closed button shows no hover change.
            m_imageButton.hoverSprite = normalSpriteCloseName;
            m_imageButton.pressedSprite = pressedSpriteCloseName;
        }
    }

    private void Update()
    {
    }

    #endregion
}
