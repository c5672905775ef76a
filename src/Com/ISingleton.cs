namespace Com
{
    /// <summary>
    /// Marks the singleton classes (TSingleton, TTableSingleton).
    /// </summary>
    public interface ISingleton
    {
    }
}
