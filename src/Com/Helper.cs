using System;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace Com
{
    /// <summary>
    /// File, path, hash, format and transform helpers.
    /// </summary>
    public static class Helper
    {
        public static string SafeFormat(string format, params object[] args)
        {
            return HelperExtend.SafeFormat(format, args);
        }

        public static bool IsOutOfRange(int index, int length)
        {
            return index < 0 || index >= length;
        }

        /// <summary>
        /// The folder part of a file path ("a/b/c.txt" gives "a/b"); empty when there is none.
        /// </summary>
        public static string GetDirFromPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            int index = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        /// <summary>
        /// Lower-case hex, as the file lists hold it.
        /// </summary>
        public static string MD5BytesToString(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Deletes a file; a missing file or an IO error is ignored.
        /// </summary>
        public static void SafeDelete(string path)
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception e)
            {
                Debugger.LogWarning("SafeDelete " + path + " failed: " + e.Message);
            }
        }

        /// <summary>
        /// Posts the file as multipart form data under fileName; throws when it fails.
        /// </summary>
        public static void HttpUploadFile(string url, string filePath, string fileName)
        {
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var client = new HttpClient())
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StreamContent(fs), "file", fileName);
                client.PostAsync(url, content).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            }
        }

        public static void SetLayerRecursively(Transform root, int layer)
        {
            if (root == null) return;
            root.gameObject.layer = layer;
            foreach (Transform child in root)
            {
                SetLayerRecursively(child, layer);
            }
        }
    }
}
