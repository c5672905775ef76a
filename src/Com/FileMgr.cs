using System.IO;

namespace Com
{
    /// <summary>
    /// Reads the game's files: the bundled ones under the streaming root, the downloaded ones
    /// under the persistent Res folder, which win when both hold a file.
    /// </summary>
    public class FileMgr : TSingleton<FileMgr>
    {
        private string m_StreamingAssetsPath;

        public string streamingAssetsPath
        {
            get { return m_StreamingAssetsPath ?? FilePath.streamingAssetsPath; }
        }

        public void InitStreamingAssetPath()
        {
            m_StreamingAssetsPath = FilePath.streamingAssetsPath;
        }

        /// <summary>
        /// A bundled file; null when it is absent.
        /// </summary>
        public byte[] ReadSyncInternal(string fileName)
        {
            return ReadFile(streamingAssetsPath + fileName);
        }

        /// <summary>
        /// A downloaded file; null when it is absent.
        /// </summary>
        public byte[] ReadSyncExtenal(string fileName)
        {
            return ReadFile(FilePath.persistentDataPath4Res + fileName);
        }

        public string GetResPathInPersistentOrStream(string path)
        {
            string persistent = FilePath.persistentDataPath4Res + path;
            if (File.Exists(persistent))
            {
                return persistent;
            }
            return streamingAssetsPath + path;
        }

        private static byte[] ReadFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var ms = new MemoryStream())
            {
                fs.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
