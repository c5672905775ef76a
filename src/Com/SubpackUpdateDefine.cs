/*
 * Shared constants for subpackage downloading: preference key names, free-space thresholds in
 * bytes that trigger a low-space prompt, and intervals for polling the remaining space.
 */
namespace Com
{
    public class SubpackUpdateDefine
    {
        /// <summary>
        /// Unlike the keys below, this is a mutable static field rather than a const.
        /// </summary>
        public static string PROP_IS_GOT_SUBPACK_DOWNLOAD_REWARDS = "IsGotDownloadRewards";

        //是否使用非wifi环境开始下载
        public const string KEY_AUTO_START_NONWIFI_TOGGLE = "KeyAutoStartNonWifiToggle";

        //是否开启智能下载
        public const string KEY_SMART_DOWNLOAD_TOGGLE = "KeySmartDownloadToggle";

        //智能下载排序
        public const string KEY_DOWNLOAD_SORT_LIST = "KeyDownloadSortList"; 

        //是否下载智能包完成
        public const string KEY_DOWNLOADED_FLAG = "KeyDownloadedFlag";


        //小于100M时触发空间不足提示
        public const long REMAIN_SPACE_SIZE_L0 = 1024 * 1024 * 100;

        //小于1G时触发空间不足提示
        public const long REMAIN_SPACE_SIZE_L1 = 1024 * 1024 * 1024;

        //小于2G时触发空间不足提示
        public const long REMAIN_SPACE_SIZE_L2 = 2147483647u;


        //小于1GB时轮询查询间隔
        public const float REMAIN_SPACE_CHECK_INTERVAL_L0 = 0;

        //小于2GB时轮询查询间隔
        public const float REMAIN_SPACE_CHECK_INTERVAL_L1 = 5;

        //大于2GB时轮询查询间隔
        public const float REMAIN_SPACE_CHECK_INTERVAL_L2 = 10;
    }
}
