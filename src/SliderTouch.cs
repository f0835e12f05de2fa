using UnityEngine;

/// <summary>
/// One finger followed by SliderController, from where it went down to where it is now.
/// </summary>
public class SliderTouch
{
    public int fingerId;
    public Vector3 startPosition;
    public Vector3 position;
    public bool isMoved;
}
