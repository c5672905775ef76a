/*
 * Bag type ids; Toy, fixed at 44, is the only one defined.
 */
namespace Com
{
    public enum BagType
    {
        Toy = 44,
    }
}
