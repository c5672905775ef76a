/*
 * Holds a shared constant, Blank, which is a single-space string.
 */
namespace Com
{
    public class CommonConst
    {
        public const string Blank = " ";
    }
}
