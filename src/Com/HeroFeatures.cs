/*
 * Hero roles Tank, DPS and Heal at 0 to 2; Max is 3.
 */
namespace Com
{
    public enum HeroFeatures
    {
        Tank,
        DPS,
        Heal,
        Max,
    }
}
