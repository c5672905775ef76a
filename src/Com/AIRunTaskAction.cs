/*
 * Names the target an AI task run moves to; None is 0, the default.
 */
namespace Com
{
    public enum AIRunTaskAction
    {
        None,
        MoveToPos,
        MoveToNpc,
        MoveToPosNpc,
        MoveToMapPos,
        MoveToMonster,
        MoveToObj,
        MoveToExplorePos,
    }
}
