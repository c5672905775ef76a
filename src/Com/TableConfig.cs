using UnityEngine;

namespace Com
{
    // 客户端TABLE表配置
    public static class TableConfig
    {
        // 是否在debug模式下启用提示
        public static bool showErrorTips = false;
        // preLoadTableArray 表项数量不宜过大，用于游戏整体资源预加载过程中
        public static TDTableMetaData[] preLoadTableArray = new TDTableMetaData[] { TTableSingleton<TDLanguageTable, TDLanguage>.S.metaData };
        /// delayLoadTableArray 隐式延迟加载表列表，在外部使用前调用一次“IsTableLoaded”就可以进行加载进程
        public static TDTableMetaData[] delayLoadTableArray = new TDTableMetaData[] { };
        /// delayLoadGameTableArray 隐式延迟加载表列表，需要在外部“扩展进入游戏流程”，该部分表项在进入游戏第一次遇到时加载
        public static TDTableMetaData[] delayLoadGameTableArray = new TDTableMetaData[] { };
    }
}
