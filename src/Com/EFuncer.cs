using System;

namespace Com
{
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
