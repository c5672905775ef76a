/*
 * Downloads a resource over WWW and registers it in ResourceMgr. Names ending in .assetbundle are
 * opened as a bundle whose first asset is used; anything else is taken as a texture. All the work
 * happens in OnUpdate, so tryLoadSync has no effect and the first Update starts the request.
 * OnDestroy unloads the bundle or destroys the texture, and disposes any pending request.
 */
using System;
using FireEngine;
using UnityEngine;

namespace Com
{
    public class NetImageRes : BaseRes
    {
        private enum ResState
        {
            Start,
            Loading,
            Finish,
        }

        ResState m_State = ResState.Start;

        WWW m_WWW;

        AssetBundle m_AssetBundle;
        UnityEngine.Object m_Asset;

        public override bool isNetRes
        {
            get
            {
                return true;
            }
        }

        public override void Reset2Cache()
        {
            base.Reset2Cache();
            m_State = ResState.Start;

            m_WWW = null;
            m_AssetBundle = null;
            m_Asset = null;
        }

        public void Init(IKernel kernel, string fullName)
        {
            base.Init(kernel, fullName);
        }

        public override string ToString()
        {
            return "ResourceRes: " + m_FullName + " " + base.ToString();
        }

        protected override void OnUpdate()
        {
            if (m_State == ResState.Start)
            {
                m_State = ResState.Loading;
                // The request URL is the full name with its first nine characters removed.
                string netPath = m_FullName.Substring(9);
                m_WWW = new WWW(netPath);
            }
            else if (m_State == ResState.Loading)
            {
                if (!m_WWW.isDone)
                {
                    return;
                }
                m_State = ResState.Finish;

                // On error no asset is registered, but the resource still finishes so waiters are
                // released.
                if (m_WWW.error != null)
                {
                    Debugger.LogWarning(Helper.SafeFormat("NetImageRes Res:{0}, WWW Errors:{1}", m_FullName, m_WWW.error));
                }
                else
                {
                    if (m_FullName.EndsWith(".assetbundle"))
                    {
                        m_AssetBundle = m_WWW.assetBundle;
                        if (m_AssetBundle != null)
                        {
                            string[] assetNames = m_AssetBundle.GetAllAssetNames();
                            // Only the first name from GetAllAssetNames is loaded; an empty bundle
                            // registers nothing.
                            if (assetNames.Length > 0)
                            {
                                m_Asset = m_AssetBundle.LoadAsset(assetNames[0]);
                                TSingleton<ResourceMgr>.S.SetResource(m_FullName, m_Asset);
                            }
                        }
                    }
                    else
                    {
                        m_Asset = m_WWW.texture;
                        TSingleton<ResourceMgr>.S.SetResource(m_FullName, m_Asset);
                    }
                }

                // The request is disposed once done, whatever the outcome; the bundle and the
                // texture stay held in m_AssetBundle and m_Asset.
                m_WWW.Dispose();
                m_WWW = null;
                SetFinish();
            }
        }

        protected override void OnDestroy()
        {
            // Unload(true) also destroys the asset loaded from the bundle, so m_Asset is cleared
            // here and the Destroy below is skipped.
            if (m_AssetBundle != null)
            {
                m_AssetBundle.Unload(true);
                m_AssetBundle = null;
                m_Asset = null;
            }

            if (m_Asset != null)
            {
                UnityEngine.Object.Destroy(m_Asset);
                m_Asset = null;
            }

            if (m_WWW != null)
            {
                m_WWW.Dispose();
                m_WWW = null;
            }
        }
    }
}
