/*
 * Move block kinds, TaskPhoto 0 and DormOperator 1, then Max 2.
 */
namespace Com
{
    public enum BlockMoveType
    {
        TaskPhoto = 0,
        DormOperator = 1,//宿舍摄像头操作角色不能移动
        Max,
    }
}
