namespace Com
{
    /// <summary>
    /// 质量等级
    /// </summary>
    public enum QualityType
    {
        /// <summary>
        /// None = -1 is outside the 0-based range; Max is the number of levels.
        /// </summary>
        None = -1,
        Low = 0, // 低
        Medium, // 中
        High,   // 高
        Ultra,  // 超高
        PC, // PC
        CG, // CG
        Max,
    }
}
