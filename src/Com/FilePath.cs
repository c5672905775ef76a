using UnityEngine;

namespace Com
{
    public class FilePath
    {
        //返回文件目录
        static private string m_DataPath;

        //persistent路径
        static private string m_PersistentDataPath;

        //StreamingAssets路径
        static private string m_StreamingAssetsPath;

        //persistent下Res路径
        static private string m_PersistentDataPath4Res;

        //persistent下配置路径   
        static private string m_PersistentDataPath4Bin;

        //persisten下聊天媒体文件路径
        static private string m_PersistentDataPath4ChatMedia;

        //persistent下拍照截图路径
        static private string m_PersistentDataPath4CameraMedia;

        //persistent下Log路径
        static private string m_PersistentDataPath4Log;


        //persistent下tmp路径
        static private string m_PersistentDataPath4Temp;

        static public string persistentDataPath
        {
            get
            {
                if (m_PersistentDataPath == null)
                {
                    m_PersistentDataPath = Application.persistentDataPath + "/";
                }

                return m_PersistentDataPath;
            }
        }

        static public string streamingAssetsPathWithScheme
        {
            get { return "file:///" + streamingAssetsPath; }
        }

        //StreamingAssets路径
        static public string streamingAssetsPath
        {
            get
            {
                if (m_StreamingAssetsPath == null)
                {
                    m_StreamingAssetsPath = GetParentDir(Application.dataPath, 2) + "/BuildRes/";
                }

                return m_StreamingAssetsPath;
            }
        }

        //返回文件目录
        static public string dataPath
        {
            get
            {
                if (m_DataPath == null)
                {
                    m_DataPath = Application.dataPath;
                }

                return m_DataPath;
            }
        }

        static public string persistentDataPath4Res
        {
            get
            {
                if (m_PersistentDataPath4Res == null)
                {
                    m_PersistentDataPath4Res = persistentDataPath + "Res/";

                    if (!System.IO.Directory.Exists(m_PersistentDataPath4Res))
                    {
                        System.IO.Directory.CreateDirectory(m_PersistentDataPath4Res);
                    }
                }

                return m_PersistentDataPath4Res;
            }
        }

        static public string persistentDataPath4Bin
        {
            get
            {
                if (m_PersistentDataPath4Bin == null)
                {
                    m_PersistentDataPath4Bin = persistentDataPath + "Bin/";

                    if (!System.IO.Directory.Exists(m_PersistentDataPath4Bin))
                    {
                        System.IO.Directory.CreateDirectory(m_PersistentDataPath4Bin);
                    }
                }

                return m_PersistentDataPath4Bin;
            }
        }


        static public string persistentDataPath4ChatMedia
        {
            get
            {
                if (m_PersistentDataPath4ChatMedia == null)
                {
                    m_PersistentDataPath4ChatMedia = persistentDataPath + "ChatMedia/";

                    if (!System.IO.Directory.Exists(m_PersistentDataPath4ChatMedia))
                    {
                        System.IO.Directory.CreateDirectory(m_PersistentDataPath4ChatMedia);
                    }
                }

                return m_PersistentDataPath4ChatMedia;
            }
        }

        static public string persistentDataPath4CameraMedia
        {
            get
            {
                if (m_PersistentDataPath4CameraMedia == null)
                {
                    m_PersistentDataPath4CameraMedia = Application.persistentDataPath + "/CameraShot/";
                    if (!System.IO.Directory.Exists(m_PersistentDataPath4CameraMedia))
                    {
                        System.IO.Directory.CreateDirectory(m_PersistentDataPath4CameraMedia);
                    }
                }

                return m_PersistentDataPath4CameraMedia;
            }
        }

        static public string persistentDataPath4Log
        {
            get
            {
                if (m_PersistentDataPath4Log == null)
                {
                    m_PersistentDataPath4Log = persistentDataPath + "Log/";

                    if (!System.IO.Directory.Exists(m_PersistentDataPath4Log))
                    {
                        System.IO.Directory.CreateDirectory(m_PersistentDataPath4Log);
                    }
                }

                return m_PersistentDataPath4Log;
            }
        }


        static public string persistentDataPath4Temp
        {
            get
            {
                if (m_PersistentDataPath4Temp == null)
                {
                    m_PersistentDataPath4Temp = persistentDataPath + "Temp/";

                    if (!System.IO.Directory.Exists(m_PersistentDataPath4Temp))
                    {
                        System.IO.Directory.CreateDirectory(m_PersistentDataPath4Temp);
                    }
                }

                return m_PersistentDataPath4Temp;
            }
        }

        static public string GetParentDir(string dir, int floor = 1)
        {
            var searchDir = dir;
            for (var i = 0; i < floor; i++)
            {
                var index = searchDir.LastIndexOf('/');
                searchDir = searchDir.Substring(0, index);
            }

            return searchDir;
        }

        static public bool isAppBundle
        {
            get
            {
#if APPBUNDLE_RESLOADER
                return true;
#else
                return false;
#endif
            }
        }
    }
}
