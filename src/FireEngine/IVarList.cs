/*
 * Read-only, index-based view over a list of typed values. count gives its length, GetVarType
 * reports a slot's VarType, and the typed getters or Clone fetch its contents.
 */
namespace FireEngine
{
    public interface IVarList
    {
        int count { get; }

        IVarList Clone();

        VarType GetVarType(int index);

        Var GetVar(int index);

        bool GetBool(int index);

        int GetInt32(int index);

        long GetInt64(int index);

        float GetFloat(int index);

        double GetDouble(int index);

        string GetString(int index);

        byte[] GetBinary(int index);
    }
}
