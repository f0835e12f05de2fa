using UnityEngine;

/// <summary>
/// One finger followed by SliderController: where it went down and whether it has moved.
/// </summary>
public class SliderTouch
{
    public int fingerId;
    public Vector3 startPosition;
    public bool isMoved;
}
