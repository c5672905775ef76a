/*
 * Full-auto modes; None is 0 and Max, 3, follows TrialTask.
 */
namespace Com
{
    public enum FullAutoState
    {
        None,
        CrackTask,
        TrialTask,
        Max
    }
}
