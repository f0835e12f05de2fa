/*
 * Tutorial step that counts attacks reported by the current character's notyfiCharacterAttacked
 * event and shows progress on a label. On the third attack it deals 100 damage and completes. Only
 * the subscription is tied to enable/disable; the counter is never reset.
 */
using UnityEngine;

public class BriefingTaskAttack : BriefingTask
{
    #region Fields

    public UILabel m_attackCountLabel;

    private int m_charAttackCount;

    #endregion Fields

    #region Methods

    public override void OnTaskEnable()
    {
        base.OnTaskEnable();
        CharacterChangeController.Instance.CurrentCharacter.notyfiCharacterAttacked += OnCharAttacked;
        InputController.Instance.m_inputRecognizers.SetActive(true);
    }

    public override void OnTaskDisable()
    {
        base.OnTaskDisable();
        CharacterChangeController.Instance.CurrentCharacter.notyfiCharacterAttacked -= OnCharAttacked;
        InputController.Instance.m_inputRecognizers.SetActive(false);
    }

    public void OnCharAttacked()
    {
        m_charAttackCount++;
        // The label still reaches "3 / 3" because the method keeps running after Complete. Counts
        // above 3 match no case and leave the label unchanged.
        if (m_charAttackCount == 3)
        {
            CharacterChangeController.Instance.CurrentCharacter.Damage(100);
            Complete();
        }

        switch (m_charAttackCount)
        {
            case 1:
                m_attackCountLabel.text = "ATTACK 1 / 3";
                break;

            case 2:
                m_attackCountLabel.text = "ATTACK 2 / 3";
                break;

            case 3:
                m_attackCountLabel.text = "ATTACK 3 / 3";
                break;
        }
    }

    #endregion Methods
}
