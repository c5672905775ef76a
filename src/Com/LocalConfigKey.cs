
/*
 * Client-side config keys at 0 to 4; Max, 5, follows them.
 */
namespace Com
{
    /// <summary>
    /// 存储在本地客户端中的配置，这里面永远不要新增枚举
    /// 否则可能会导致客户端不稳定
    /// </summary>
    public enum LocalConfigKey
    {
        TransactionPanel,
        TradeBankPage,
        TradeBankBuyPage,
        AuctionHouseParentTab,
        AuctionHouseChildTab,

        Max
    }
}
