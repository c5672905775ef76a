/*
 * Blockable AI input kinds; Max, 3, equals the count before it.
 */
namespace Com
{
    public enum BlockAIInputType
    {
        AutoRide = 0,       //自动上下马
        Jump = 1,           //跳跃
        TransFly = 2,
        Max,
    }
}
