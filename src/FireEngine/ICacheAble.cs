/*
 * Contract for objects that carry a cacheFlag and provide Reset2Cache.
 */
namespace FireEngine
{
    public interface ICacheAble
    {
        bool cacheFlag { get; set; }

        void Reset2Cache();
    }
}
