/*
 * Indexed, typed read access to a list of table values, with count giving its length.
 */
using LitJson;
using UnityEngine;

namespace Com
{
    public interface ITableVarList
    {
        int count { get; }

        bool GetBool(int index);

        int GetInt32(int index);

        long GetInt64(int index);

        float GetFloat(int index);

        double GetDouble(int index);

        string GetString(int index);
    }
}
