/*
 * Turns a logical resource name and type into a string made of a bundle path, a space and an asset
 * name, and classifies a path back to a ResType by its leading folder. Both directions cache their
 * results: GetPath keeps one dictionary per type, and GetResType keeps one shared path-to-type
 * dictionary. InitStatic has to run before either is used, since it fills the lowercase type names
 * and creates the per-type dictionaries. The "*" asset name produced for most types is resolved by
 * ABAssetRes to the bundle's only asset.
 */
using System.Collections.Generic;
using FireEngine;
using UnityEngine;

namespace Com
{
    public class ResPath
    {
        /// <summary>
        /// Lowercased enum names indexed by ResType value; for example, ResType.Scene becomes
        /// "scene".
        /// </summary>
        static string[] m_TypeName = new string[(int)ResType.Max];

        static Dictionary<string, ResType> m_NameTypeDict = new Dictionary<string, ResType>();

        static Dictionary<string, string>[] m_Name2PathDict = new Dictionary<string, string>[(int)ResType.Max];

        /// <summary>
        /// Clears only the path-to-type cache; the per-type path caches are kept.
        /// </summary>
        public static void Reset()
        {
            m_NameTypeDict.Clear();
        }

        public static void InitStatic()
        {
            for (int i = 0; i < m_TypeName.Length; i++)
            {
                m_TypeName[i] = ((ResType)i).ToString().ToLower();
            }

            m_NameTypeDict.Clear();
            for (int i = 0; i < m_Name2PathDict.Length; i++)
            {
                m_Name2PathDict[i] = new Dictionary<string, string>();
            }
        }

        public static string GetPath(string name, ResType type)
        {
            // An out-of-range type or an empty name gives an empty string, which is not cached.
            if (type <= ResType.Invalid || type >= ResType.Max)
            {
                return string.Empty;
            }

            if(name.IsNullOrEmpty())
            {
                return string.Empty;
            }

            Dictionary<string, string> dict = m_Name2PathDict[(int)type];
            if(dict == null)
            {
                return string.Empty;
            }

            if (dict.ContainsKey(name))
            {
                return m_Name2PathDict[(int)type][name];
            }

            string ret = string.Empty;
            // For example, GetPath("town", ResType.Scene) gives "scene/town.assetbundle *".
            if (type == ResType.Scene)
            {
                ret = HelperExtend.SafeFormat("{0}/{1}.assetbundle *", m_TypeName[(int)type], name);
            }
            else if (type == ResType.SceneAssist)
            {
                // Scene assistants use the scene folder rather than their own type name.
                ret = HelperExtend.SafeFormat("{0}/{1}.assetbundle *", m_TypeName[(int)ResType.Scene], name);
            }
            else if (type == ResType.AI)
            {
                ret = HelperExtend.SafeFormat("{0}/{1}", m_TypeName[(int)type], name);
            }
            else if (type == ResType.UIExtend)
            {
                ret = HelperExtend.SafeFormat("ui/extend.assetbundle {0}", name.ToLower());
            }
            else if (type == ResType.UIAtlas)
            {
                ret = HelperExtend.SafeFormat("ui/atlas/{0}.assetbundle Atlas.prefab", name.ToLower());
            }
            else if (type == ResType.Font)
            {
                // A name with a space selects a per-group font bundle: "cn arial" gives
                // "ui/font_cn.assetbundle arial". Without a space, the shared font bundle is used.
                if (name.Contains(" "))
                {
                    string[] names = name.Split(' ');
                    if(names.Length < 2)
                    {
                        ret = HelperExtend.SafeFormat("ui/font.assetbundle {0}", name);
                    }
                    else
                    {
                        ret = HelperExtend.SafeFormat("ui/font_{0}.assetbundle {1}", names[0], names[1]);
                    }
                }
                else
                {
                    ret = HelperExtend.SafeFormat("ui/font.assetbundle {0}", name);
                }
            }
            else if (type == ResType.CharBack)
            {
                ret = HelperExtend.SafeFormat("charback/{0}.assetbundle {0}.prefab", name, name);
            }
            else if (type == ResType.TextureSpine)
            {
                ret = HelperExtend.SafeFormat("texture/spine/{0}.assetbundle {0}.prefab", name, name);
            }
            else if (type == ResType.UIPrepare)
            {
                ret = HelperExtend.SafeFormat("ui/ui_prepare_data.assetbundle {0}", name);
            }
            else
            {
                ret = HelperExtend.SafeFormat("{0}/{1}.assetbundle *", m_TypeName[(int)type], name);
            }

            // The cache is keyed by the name as passed in, so names that differ only in case get
            // separate entries even where the output lowercases them.
            dict.Add(name, ret);
            return ret;
        }

        public static ResType GetResType(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return ResType.Invalid;
            }

            // These special cases are checked before the cache: character animations, and any path
            // containing "lightmap" anywhere.
            if (path.StartsWith("character/") && path.EndsWith(".anim"))
            {
                return ResType.CharacterAnim;
            }

            if (path.Contains("lightmap"))
            {
                return ResType.LightMap;
            }

            ResType type;
            if (m_NameTypeDict.TryGetValue(path, out type))
            {
                return type;
            }

            // The first type in enum order whose lowercase name is a prefix of the path wins, and
            // that result is cached. Paths with no match return Invalid and are not cached, so
            // they are scanned again on every call.
            for (int i = 0; i < m_TypeName.Length; i++)
            {
                if (path.StartsWith(m_TypeName[i]))
                {
                    ResType ret = (ResType)i;
                    m_NameTypeDict.Add(path, ret);
                    return ret;
                }
            }

            return ResType.Invalid;
        }

        public static bool IsScene(string name)
        {
            // Case-sensitive prefix check.
            if(name.StartsWith("scene/"))
            {
                return true;
            }

            return false;
        }

        public static string GetWebGLResName(string resName)
        {
            return string.Format("{0}{1}", AppConfig.LOCAL_WEB_BASE_URL, resName);
        }
    }
}
