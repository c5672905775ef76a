/*
 * Contract for types whose Dump method takes a VarList named result.
 */
namespace FireEngine
{
    public interface IDumpAble
    {
        void Dump(VarList result);
    }
}
