/*
 * Collects string keys as static readonly fields, and each value equals its field name with the
 * first letter capitalised. Because they are readonly rather than const, the values are read at
 * run time and are not copied into referencing assemblies.
 */
namespace Com
{
    public class PrefKey
    {
        public static readonly string voiceAutoPlayFlags = "VoiceAutoPlayFlags";
        /// <summary>
        /// Key text must stay exactly as written, spelling included, because any entry saved under
        /// this string is found only by the same string.
        /// </summary>
        public static readonly string miniChatPanelRecieves = "MiniChatPanelRecieves";
        public static readonly string miniChatPanelMaxCount = "MiniChatPanelMaxCount";
        public static readonly string danmakuSetting = "DanmakuSetting";
        public static readonly string visiablePlayerNum = "VisiablePlayerNum";
        public static readonly string graphicQuality = "GraphicQuality";
        /// <summary>
        /// These two keys differ only in their numeric suffix, so keep them distinct when adding
        /// similar keys.
        /// </summary>
        public static readonly string gameSettingSwitchs032 = "GameSettingSwitchs032";
        public static readonly string gameSettingSwitchs3264 = "GameSettingSwitchs3264";
        public static readonly string joystickSkillTouchSpeed = "JoystickSkillTouchSpeed";
        public static readonly string selectAreaId = "SelectAreaId";
        public static readonly string selectedAudioType = "SelectedAudioType";
        /// <summary>
        /// Unlike most keys here, this one and the next keep their field names in capitals, and
        /// their values match those names character for character.
        /// </summary>
        public static readonly string CMGESDKUID = "CMGESDKUID";
        public static readonly string CMGESDKLoginToken = "CMGESDKLoginToken";
        public static readonly string setEvaluateScoreNode = "SetEvaluateScoreNode";
        public static readonly string evaluateScoreIsUltraUp = "EvaluateScoreIsUltraUp";
        public static readonly string evaluateScoreIsHighUp = "EvaluateScoreIsHighUp";
        public static readonly string IsEvaluateScoreNodeError = "IsEvaluateScoreNodeError";
        public static readonly string titleSwitchData = "TitleSwitchData";
        public static readonly string godTreasureShowAnim = "GodTreasureShowAnim";
        public static readonly string qrcodeData = "QrcodeData";
    }
}
