using System;

namespace Com
{
    /// <summary>
    /// Runs a callback when it is set and logs what it throws, so the caller goes on.
    /// </summary>
    public static class ERunner
    {
        public static void Run(Run a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { Debugger.LogException(e); }
        }

        public static void Run<T>(Run<T> a, T p)
        {
            if (a == null) return;
            try { a(p); }
            catch (Exception e) { Debugger.LogException(e); }
        }

        public static void Run<T1, T2>(Run<T1, T2> a, T1 p1, T2 p2)
        {
            if (a == null) return;
            try { a(p1, p2); }
            catch (Exception e) { Debugger.LogException(e); }
        }
    }
}
