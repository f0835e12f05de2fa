/*
 * Tutorial step completed by the next tap. It points the briefing TapRecognizer's message target
 * at this object so its gesture messages reach OnTap. The enabled check ignores taps after
 * completion.
 */
using UnityEngine;

public class BriefingTaskOneTap : BriefingTask
{
  #region Fields

  private TapRecognizer m_tapRecognizer;

  #endregion Fields

  #region Methods

  public override void OnTaskEnable()
  {
    base.OnTaskEnable();

    m_tapRecognizer = BriefingController.Instance.m_briefingGestureRecognizers.GetComponent<TapRecognizer>();
    m_tapRecognizer.EventMessageTarget = gameObject;
  }

  private void OnTap(TapGesture gesture)
  {
    if (enabled)
    {
      Complete();
    }
  }

  #endregion Methods
}
