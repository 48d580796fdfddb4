/*
 * Lists four segment curve modes: Wave, Normal, Line and Gray.
 */
namespace TELLEVIK.Views.Curve
{
    public enum SegCurveMode
    {
        Wave,
        Normal,
        Line,
        Gray
    }
}
