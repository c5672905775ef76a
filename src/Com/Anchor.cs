/*
 * Eight anchor points around an edge, from LeftTop at 0 to Top at 7.
 */
namespace Com
{
    public enum Anchor
    {
        LeftTop = 0,
        Left,
        LeftBottom,
        Bottom,
        RightBottom,
        Right,
        RightTop,
        Top
    }
}
