/*
 * One-method contract that reports a condition's current truth through Value().
 */
namespace Com
{
    public interface Condition
    {
        bool Value();
    }
}
