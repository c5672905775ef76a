/*
 * Implements ILocalSystem on Unity: it creates a root wrapper named "GameWorld" with DontDestory,
 * exposes the instance constructed last through S, and reads times from Unity's Time class. A
 * smoother built with 20 feeds the smoothed delta, and profiling and int storage go to Profiler
 * and PlayerPrefs.
 */
using System;
using FireEngine;
using Com;
using UnityEngine;
using UnityEngine.Profiling;

/// <summary>
/// 本地系统实现, 负责统管本地对象的创建与管理
/// </summary>
class LocalSystem : ILocalSystem {

    IKernel m_Kernel;

    LocalGameObject m_Root;
    static LocalSystem s_Instance;
    public static LocalSystem S {
        get {   return s_Instance;  }
    }
    public LocalSystem(IKernel kernel) {
        s_Instance = this;

        m_Kernel = kernel;
        
        if (m_Root == null) {
            // A null root makes this a top-level scene object.
            m_Root = new LocalGameObject(m_Kernel, "GameWorld", null);
            m_Root.gameObject.AddComponent<DontDestory>();
        }
    }

    // DeltaTimeSmoother
    DeltaTimeSmoother m_Smoother = new DeltaTimeSmoother(20);

    public ILocalGameObject root {
        get {   return m_Root;  }
    }


    /// <summary>
    /// Pushes this frame's delta into the smoother that GetSmoothDeltaTime reads.
    /// </summary>
    public void UpdateSmoothDeltaTime() {
        m_Smoother.Push(this.GetDeltaTime());
    }

    public float GetTime() {
        return Time.time;
    }

    public float GetDeltaTime() {
        return Time.deltaTime;
    }

    public float GetSmoothDeltaTime() {
        // When paused, the unscaled delta is returned so the value stays nonzero.
        if (Time.timeScale == 0) {
            return Time.unscaledDeltaTime;
        }
        return m_Smoother.smoothDeltaTime;
    }

    public float GetRealTimeFromStartUp() {
        return Time.realtimeSinceStartup;
    }

    public long GetLocalTimeStamp() {
        // Ticks are 100 ns, so dividing by 10000 gives local wall-clock milliseconds.
        return DateTime.Now.Ticks / 10000;
    }

    public void ProfileBegin(string name) {
        Profiler.BeginSample(name);
    }

    public void ProfileEnd() {
        Profiler.EndSample();
    }

    public void SaveLocalDataInt(string key, int val) {
        PlayerPrefs.SetInt(key, val);
    }

    public int ReadLocalDataInt(string key) {
        // A missing key reads as 0.
        return PlayerPrefs.GetInt(key, 0);
    }
}
