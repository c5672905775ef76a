namespace Com
{
    /// <summary>
    /// ab包信息
    /// </summary>
    public struct AssetBundleInfo
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string name;

        /// <summary>
        /// 依赖项
        /// </summary>
        public string[] depends;

        /// <summary>
        /// 重定向后的名字，空值表示没有重定向
        /// </summary>
        public string redirectName;

        /// <summary>
        /// 如果为内嵌包，那么此值有效，表示距离package起始处的偏移，包尾部外加有四个字节的version信息
        /// </summary>
        public int offset;

        /// <summary>
        /// 如果为内嵌包，那么此值有效，表示此包的长度
        /// </summary>
        public int length;
    }
}
