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

    /// <summary>
    /// Calls a function when it is set and logs what it throws; default(TResult) then.
    /// </summary>
    public static class EFuncer
    {
        public static TResult Run<T, TResult>(RFunc<T, TResult> f, T p)
        {
            if (f == null) return default(TResult);
            try { return f(p); }
            catch (Exception e)
            {
                Debugger.LogException(e);
                return default(TResult);
            }
        }
    }
}
