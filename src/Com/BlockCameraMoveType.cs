/*
 * Camera-move block kinds; TaskPhoto, the only member, is 0.
 */
namespace Com
{
    public enum BlockCameraMoveType
    {
        TaskPhoto = 0,
    }
}
