/*
 * Holds a minimum loading time constant of 2, stored as a float.
 */
namespace Com
{
    public class LoadingTime
    {
        public const float MinLoadingTime = 2;
    }
}
