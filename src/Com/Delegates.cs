/*
 * General-purpose delegates: Run returns nothing and takes zero to five arguments, and RFunc
 * returns TResult for the same arities.
 */
namespace Com
{
    /// <summary>
    /// 实现了 [0 - N] 参数的委托
    /// </summary>
    public delegate void Run();
    /// <summary>
    /// Run's type parameters carry no in modifier, so Run delegates are not variant.
    /// </summary>
    public delegate void Run<T>(T p);
    public delegate void Run<T1, T2>(T1 p1, T2 p2);
    public delegate void Run<T1, T2, T3>(T1 p1, T2 p2, T3 p3);
    public delegate void Run<T1, T2, T3, T4>(T1 p1, T2 p2, T3 p3, T4 p4);
    public delegate void Run<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);

    /// <summary>
    /// The out on TResult and in on parameters make RFunc variant, so an RFunc&lt;object,
    /// string&gt; can be assigned to an RFunc&lt;string, object&gt;.
    /// </summary>
    public delegate TResult RFunc<out TResult>();
    public delegate TResult RFunc<in T, out TResult>(T p);
    public delegate TResult RFunc<in T1, in T2, out TResult>(T1 p1, T2 p2);
    public delegate TResult RFunc<in T1, in T2, in T3, out TResult>(T1 p1, T2 p2, T3 p3);
    public delegate TResult RFunc<in T1, in T2, in T3, in T4, out TResult>(T1 p1, T2 p2, T3 p3, T4 t4);
    public delegate TResult RFunc<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 p1, T2 p2, T3 p3, T4 t4, T5 t5);
}
