/*
 * Singleton table of language rows loaded from "language" with string keys; lookups return the
 * translated text or a fallback. Get returns an empty string for an invalid key and the key itself
 * for a missing row. The other overloads differ only in these fallbacks. ValidateValue normalizes
 * row text: escaped \n becomes a newline, spaces become no-break spaces unless isUseEmpty is set,
 * and link and quad tags get their ordinary spaces back.
 */
using System.Text.RegularExpressions;
using System;

namespace Com
{
    public class TDLanguageTable : TTableSingleton<TDLanguageTable, TDLanguage>
    {
        protected override void OnSingletonTableInit()
        {
            m_tableName = @"language";
            // Rows are keyed by their string Id, not by a number.
            m_KeyIsInt = false;
        }

        protected override void CompleteRowHead(string key)
        {
            base.CompleteRowHead(key);
        }

        protected override void CompleteRowAdd(TDLanguage tdData)
        {
            base.CompleteRowAdd(tdData);
        }

        protected override void CompleteExtend()
        {
            // Runs a lookup for each of these keys once loading completes; the returned strings
            // are not kept.
            Get( "UI_Update_GetEnterInfo_Error" );
			Get( "UI_Update_GetAreaConfig_Error" );
			Get( "UI_Update_GetNoticeInfo_Error" );
			Get( "UI_Update_GetServerInfo_Error" );
			Get( "UI_Update_GetFileList_Error" );
			Get( "UI_Update_GetBinList_Error" );
			Get( "UI_ServerConfig_Error" );
			Get( "UI_Update_ServerEnterForm_Error" );
			Get( "UI_Update_DownloadError" );
			Get( "UI_Retry" );
			Get( "UI_ReLogin" );
			Get( "UI_Update_Conform" );
            Get("UI_SDK_InitFailedRetry");
			Get( "UI_Update_Download" );
			Get( "Com_OK" );
			Get( "Com_Cancel" );
			Get( "Com_Retry" );			
        }

        protected override void ClearExtend()
        {
            // Clearing returns ValidateValue to turning spaces into no-break spaces.
            isUseEmpty = false;
        }

        public bool Exists(string key)
        {
            // Returns false while the table is still parsing, without looking anything up.
            if (m_IsParsing) return false;
            return GetData(key, false) != null;
        }

        public string Get(string key)
        {
            if (!key.IsConfigStringValid())
            {
                return string.Empty;
            }
            TDLanguage td = GetData(key);
            if (td != null)
            {
                return td.value;
            }
            else
            {
                // A missing row gives back the key itself, so Get("Com_OK") without a row returns
                // "Com_OK".
                return key;
            }
        }

        public string Get(string key, bool showErrorTips)
        {
            if(!key.IsConfigStringValid())
            {
                // Unlike the one-argument overload, an invalid key here returns the key, not an
                // empty string.
                return key;
            }
            TDLanguage td = GetData(key, showErrorTips);
            if (td != null)
            {
                return td.value;
            }
            else
            {
                return key;
            }
        }

        public string Get(string key, string defaultValue)
        {
            if (!key.IsConfigStringValid())
            {
                return defaultValue;
            }
            TDLanguage td = GetData(key);
            if (td != null)
            {
                return td.value;
            }
            else
            {
                return defaultValue;
            }
        }

        public string GetFormat(string key, params object[] args)
        {
            // A missing row yields the key, which is still formatted; only an empty result skips
            // formatting.
            string value = Get(key);
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.SafeFormat(args);
        }

        /// <summary>
        /// When true, ordinary spaces in row text are kept as they are.
        /// </summary>
        public bool isUseEmpty = false;
        public string ValidateValue(string value)
        {
            if (value.Contains("\\n") || value.Contains(" ") || value.Contains("<a\u00A0href=") || value.Contains("\u00A0"))
            {
                value = value.Replace("\\n", "\n");
                if (!isUseEmpty)
                {
                    value = value.Replace(" ", "\u00A0");
                }
                
                // Spaces were just turned into no-break spaces, so link tags get their ordinary
                // space back.
                value = value.Replace("<a\u00A0href=", "<a href=");
                value = RevertSpaceQuad(value);
            }
            return value;
        }

        /// <summary>
        /// The greedy .+ matches from the first "&lt;quad" to the last "/&gt;" on the same line.
        /// With two tags on one line, no-break spaces between the tags are reverted too.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"<quad.+/>");
        private static System.Text.RegularExpressions.MatchEvaluator matchEvaluator = new System.Text.RegularExpressions.MatchEvaluator(MatchEvaluatorSpace);
        public string RevertSpaceQuad(string input)
        {
            return regex.Replace(input, matchEvaluator);
        }

        private static string MatchEvaluatorSpace(System.Text.RegularExpressions.Match match)
        {
            return match.Value.Replace("\u00A0", " ");
        }
    }
}
