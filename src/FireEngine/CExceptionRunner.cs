using System;

namespace FireEngine
{
    /// <summary>
    /// Runs a callback and logs what it throws, so the caller goes on.
    /// </summary>
    public static class CExceptionRunner
    {
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }
        }
    }
}
