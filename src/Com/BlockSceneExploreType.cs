/*
 * Scene-explore block kinds, AutoRide 0 and Carry 1, with no Max.
 */
namespace Com
{
    public enum BlockSceneExploreType
    {
        AutoRide = 0,       //自动上下马
        Carry = 1,           //携带道具
    }
}
