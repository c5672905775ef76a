/*
 * Row type for the language table, with string fields Id at index 0 and Zhs at index 1; value
 * returns the Zhs text. The name map and type list are static and shared by every row. The
 * constructor assigns both before calling OnInit, which sizes the row to two fields.
 */
using System.Collections.Generic;

namespace Com
{
    public class TDLanguage : ITDTableBase
    {
        public string id { get { return m_valueList.GetString(0); } }
        public string zhs { get { return m_valueList.GetString(1); } }

        public string value
        {
            get { return zhs; }
        }

        static Dictionary<string, int> FIELD_HEAD_INDEX_DICT = new Dictionary<string, int>()
        {
            { "Id", 0 },
            { "Zhs", 1 },
        };

        static List<ITDTableBase.TableTypeEnum> TYPE_LIST = new List<ITDTableBase.TableTypeEnum>
        {
            ITDTableBase.TableTypeEnum.stringType,
            ITDTableBase.TableTypeEnum.stringType,
        };

        public override void Reset()
        {
            // Rewrites Zhs with its text normalized by TDLanguageTable.ValidateValue.
            SetTableVarByName("Zhs", TDLanguageTable.S.ValidateValue(zhs));
        }

        public TDLanguage()
        {
            m_typeList = TYPE_LIST;
            FieldHeadIndexDict = FIELD_HEAD_INDEX_DICT;
            OnInit();
        }
    }
}
