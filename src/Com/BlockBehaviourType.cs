/*
 * Blockable behaviour kinds, numbered from 1; Max is 3.
 */
namespace Com
{
    public enum BlockBehaviourType
    {
        ClickObject = 1,
        ClickGround,
        Max,
    }
}
