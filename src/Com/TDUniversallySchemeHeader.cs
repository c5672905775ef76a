/*
 * Holds a table's name and its field types in declaration order, with a map from field name to
 * position in that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com {
    // 表名和字段类型信息，首部解析结构
    public class TDUniversallySchemeHeader {
        public string tableName;
        public Dictionary<string, int> fieldTypeIndex = new Dictionary<string, int>(); //字段名-字段类型索引(xml中字段顺序)
        public FieldType[] fieldTypes = null;  // 每个字段的类型(xml中字段顺序)

        public int GetFieldTypeIndex(string fieldName) {
            if (fieldTypeIndex.ContainsKey(fieldName)) {
                return fieldTypeIndex[fieldName];
            }
            else {
                // An unknown name logs an assertion failure and returns 0, the same index as the
                // first field.
                Debug.Assert(false);
                return 0;
            }
        }
    }
}
