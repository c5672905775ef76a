/*
 * Login-screen function ids; the explicit numbers skip 4, and SubpackUpdate, 101, lies between
 * DynamicStart 100 and DynamicEnd 200.
 */
using UnityEngine;

namespace Com
{
    public enum LoginFuncType
    {
        Null = 0,
        CustomerService = 1,        // 客服
        ActivationCode = 2,         // 礼包码
        UserCenter = 3,             // 个人中心
        LoginScan = 5,              // 扫一扫
        GameFix = 6,                // 修复游戏
        DynamicStart = 100,
        SubpackUpdate = 101,        // 分包下载
        DynamicEnd = 200,
    }
}
