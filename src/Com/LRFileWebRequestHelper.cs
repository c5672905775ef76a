/*
 * Builds a download request for a URL and target file through LRFileUnityWebRequestClient.Create,
 * which sets 10-second timeouts, then copies the checkMD5 flag onto it; a size of 0 skips the size
 * check.
 */
using System.IO;
using UnityEngine;

namespace Com
{
    public class LRFileWebRequestHelper
    {
        public static LRFileWebRequest Create(string fullUrl, string filePath, int size = 0, bool checkMD5 = false, string md5 = "", bool forceWebClient = false)
        {
            LRFileWebRequest w = null;

            if (forceWebClient)
            {
                w = LRFileUnityWebRequestClient.Create(fullUrl, filePath, size, md5);
            }
            else
            {
                w = LRFileUnityWebRequestClient.Create(fullUrl, filePath, size, md5);
            }
            w.checkMD5 = checkMD5;

            return w;
        }
    }
}
