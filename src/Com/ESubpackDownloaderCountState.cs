/*
 * Three downloader-count levels: Low 0, Normal 1 and High 2.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using UnityEngine;

namespace Com
{
    // 下载器数量变化状态。
    // 下载器会保留动态调整到峰值时的数量（不销毁），当线程断开时下载器数量不变（不会立刻销毁）。
    public enum ESubpackDownloaderCountState
    {
        Low,
        Normal,         // 下载线程从3个恢复到6个
        High,
    }
}
