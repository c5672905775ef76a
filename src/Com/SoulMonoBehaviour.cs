/*
 * Base MonoBehaviour that takes the kernel from GameWorld.gameKernel when constructed and records
 * the dynamic command callbacks registered through it, so that OnDestroy and the finalizer can
 * remove each one from the kernel. It also owns a Timer, created on first use, whose named timers
 * ignore a name already present and are advanced through UpdateTimer. OnDestroy clears both before
 * calling OnSelfDestroy, the hook subclasses override. SetSprite looks for a sprite in the sprite
 * data of each enclosing page, nearest first.
 */
using System.Collections.Generic;
using FireEngine;
using UnityEngine;
using UnityEngine.UI;

namespace Com
{
    public class SoulMonoBehaviour : MonoBehaviour
    {
        private class DynamicCommandListener
        {
            public int commandID;
            public LogicEventCallBack cb;
        }

        private List<DynamicCommandListener> m_DynamicCommandListeners;
        private Timer m_Timer;
        protected IKernel m_Kernel;
        public IKernel kernel { get { return m_Kernel; } }

        public SoulMonoBehaviour()
        {
            m_Kernel = GameWorld.gameKernel;
        }

        ~SoulMonoBehaviour()
        {
            // After OnDestroy has run, the listener list is already empty, so no command is
            // removed from the kernel twice.
            ClearDynamicCommand();
            ClearTimer();
        }
        

        protected void OnDestroy()
        {
            ClearDynamicCommand();
            ClearTimer();
            OnSelfDestroy();
        }
     
        public void AddDynamicCommand(CommandID commandID, LogicEventCallBack cb)
        {
            Debugger.Assert(cb != null, "cb != null");
            if (m_DynamicCommandListeners == null)
            {
                m_DynamicCommandListeners = new List<DynamicCommandListener>();
            }
            // Delegate equality compares target and method, so registering the same method of the
            // same object twice for one command is ignored and the kernel receives it once.
            if (Contains((int)commandID, cb)) return;

            DynamicCommandListener listener = new DynamicCommandListener();
            listener.commandID = (int)commandID;
            listener.cb = cb;
            m_DynamicCommandListeners.Add(listener);
            m_Kernel.AddDynamicCommand(commandID, cb);
        }

        public void ClearDynamicCommand()
        {
            if (m_Kernel == null || m_DynamicCommandListeners == null) return;
            // Each recorded pair is removed from the kernel before the list is emptied; with no
            // kernel the list is kept as it is.
            for (int i = m_DynamicCommandListeners.Count - 1; i >= 0; i--)
            {
                m_Kernel.RemoveDynamicCommand(m_DynamicCommandListeners[i].commandID, m_DynamicCommandListeners[i].cb);
            }
            m_DynamicCommandListeners.Clear();
        }

        public void AddTimer(string timerName, OnTimer cb, float interval)
        {
            if (m_Timer == null) m_Timer = new Timer();
            // A name already in use is kept unchanged, so changing a timer's interval needs
            // RemoveTimer first.
            if (m_Timer.FindTimer(timerName)) return;
            m_Timer.Add(timerName, cb, interval);
        }

        public void AddCountTimer(string timerName, OnTimer cb, float interval, int count)
        {
            if (m_Timer == null) m_Timer = new Timer();
            if (m_Timer.FindTimer(timerName)) return;
            m_Timer.AddCount(timerName, cb, interval, count);
        }

        public bool RemoveTimer(string timerName)
        {
            if (m_Timer == null) return false;
            return m_Timer.RemoveTimer(timerName);
        }

        public bool FindTimer(string timerName)
        {
            if (m_Timer == null) return false;
            return m_Timer.FindTimer(timerName);
        }

        public void ClearTimer()
        {
            if (m_Timer != null) m_Timer.ClearTimer();
        }

        public void UpdateTimer(float time)
        {
            if (m_Timer != null) m_Timer.Update(time);
        }
        
        public bool SetSprite(Image image, string spriteName)
        {
            if (image == null) return false;
            var page = transform.GetComponentInParent<AbstractPage>();
            // GetComponentInParent includes the object itself, and each further search starts at
            // the page's parent so the same page is not found again. Example: an image in page B
            // inside page A tries B's sprites, then A's.
            while (page != null)
            {
                if (SpritesHandler.SetSprite(page.spritesData, image, spriteName))
                    return true;
                if (page.transform.parent == null) break;
                page = page.transform.parent.GetComponentInParent<AbstractPage>();
            }
            Debugger.LogWarning("Not Find SpriteName:" + spriteName);
            return false;
        }

        protected virtual void OnSelfDestroy() { }

        private bool Contains(int  commandId, LogicEventCallBack cb)
        {
            for (int i = 0; i < m_DynamicCommandListeners.Count; i++)
            {
                if (m_DynamicCommandListeners[i].commandID == commandId && m_DynamicCommandListeners[i].cb == cb)
                    return true;
            }
            return false;
        }
    }
}
