/*
 * Quaternion helpers: a from-to rotation restricted to a given axis, and a pair that builds and
 * applies an axis-conversion offset.
 */
using UnityEngine;

namespace RootMotion
{
    public static class QuaTools
    {
        public static Quaternion FromToAroundAxis(Vector3 fromDirection, Vector3 toDirection, Vector3 axis)
        {
            Quaternion fromTo = Quaternion.FromToRotation(fromDirection, toDirection);

            float angle;
            Vector3 fromToAxis;
            fromTo.ToAngleAxis(out angle, out fromToAxis);

            // The from-to angle is kept but re-applied about axis, with its sign flipped when the
            // two axes point away from each other. For example, a 30° turn whose axis has a
            // negative dot with axis becomes -30° about axis. Only the sign of the dot is used.
            float addAngle = Vector3.Dot(fromToAxis, axis);
            if (addAngle < 0f) angle = -angle;

            return Quaternion.AngleAxis(angle, axis);
        }

        public static Quaternion GetAxisConvert(Quaternion localSpace, Quaternion rotation)
        {
            // The result is inverse(inverse(localSpace) * rotation), so rotation * result equals
            // localSpace; ConvertAxis applies it by right-multiplying.
            Quaternion invLocalSpace = Quaternion.Inverse(localSpace);
            Quaternion otherLocal = invLocalSpace * rotation;
            Quaternion invOtherLocal = Quaternion.Inverse(otherLocal);

            return invOtherLocal;
        }

        public static Quaternion ConvertAxis(Quaternion rotation, Quaternion axisConvert)
        {
            return rotation * axisConvert;
        }
    }
}
