/*
 * Turns touches into slide and tap calls on an ISlideListener. The character announced by
 * CharacterChangeController becomes the listener and gets this controller as its sliderController;
 * until one is announced, Update does nothing. Each finger id maps to a SliderTouch holding its
 * start point. That entry is removed when the touch ends or is cancelled, and all entries are
 * cleared on disable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Follows the touches and reports them to its listener, the current character. A touch that ends
/// without moving is reported as a tap.
/// </summary>
public class SliderController : MonoBehaviour
{
    public float moveTolerance = 10.0f;

    private ISlideListener m_listener;
    private Dictionary<int, SliderTouch> m_touches = new Dictionary<int, SliderTouch>();

    private void Awake()
    {
        CharacterChangeController.OnChangedCharacterEvent += OnChangedCharacter;
    }

    private void OnDestroy()
    {
        CharacterChangeController.OnChangedCharacterEvent -= OnChangedCharacter;
    }

    private void OnDisable()
    {
        m_touches.Clear();
    }

    private void OnChangedCharacter(Character character)
    {
        m_listener = character;
        character.sliderController = this;
    }

    private void Update()
    {
        if (m_listener == null)
            return;

        foreach (Touch touch in Input.touches)
        {
            Vector3 pos = touch.position;
            SliderTouch sliderTouch;
            m_touches.TryGetValue(touch.fingerId, out sliderTouch);

            // An untracked finger, such as one already down when the component was enabled again,
            // starts here at its current point. If its first seen phase is Ended, it gets begin,
            // tap and end in the same frame.
            if (touch.phase == TouchPhase.Began || sliderTouch == null)
            {
                sliderTouch = new SliderTouch();
                sliderTouch.fingerId = touch.fingerId;
                sliderTouch.startPosition = pos;
                m_touches[touch.fingerId] = sliderTouch;
                m_listener.OnSlideBegin(pos);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                // isMoved never resets: once the finger has moved more than moveTolerance pixels
                // from its start, the release is never a tap.
                if (Vector3.Distance(sliderTouch.startPosition, pos) > moveTolerance)
                    sliderTouch.isMoved = true;
                m_listener.OnSlide(sliderTouch.startPosition, pos, sliderTouch);
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (!sliderTouch.isMoved)
                    m_listener.OnTap(pos);
                m_listener.OnSlideEnd(pos);
                m_touches.Remove(touch.fingerId);
            }
        }
    }
}
