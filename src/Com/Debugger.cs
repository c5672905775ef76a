namespace Com
{
    /// <summary>
    /// The game's logger; the log calls live in LRLib.LRDebugger.
    /// </summary>
    public class Debugger : LRLib.LRDebugger { }
}
