/*
 * Boots the game and drives it every frame from Unity callbacks. Awake seeds randomness, sets up
 * resource paths, builds a GameWorld from a fixed module list and a LocalSystem, then starts
 * LaunchModule and hooks application quit. Update toggles pause on Ctrl+Alt+P and, while playing,
 * resets time-slice budgets, refreshes the smoothed delta time and ticks the world. LateUpdate
 * ticks the world's late phase, optionally only on every Nth frame. The playing, paused and
 * frame-skip flags are static, so other code reads and sets them.
 */
using UnityEngine;
using System;
using FireEngine;

namespace Com
{
    public class GameLauncher : MonoBehaviour
    {
        static FireEngine.GameWorld m_GameWorld;
        public static FireEngine.GameWorld gameWorld { get { return m_GameWorld; } }

        private static bool m_IsPlaying = true;
        public static bool isPlaying { get { return m_IsPlaying; } set { m_IsPlaying = value; } }

        private static bool m_IsPaused = false;
        public static bool isPaused { get { return m_IsPaused; } }

        private static int m_SkipFrameCount = 0;
        public static int skipFrameCount { get { return m_SkipFrameCount; } set { m_SkipFrameCount = value; } }

        void Start()
        {
        }

        void Awake()
        {
            InitRandomSeed();
            ResPath.InitStatic();
            FileMgr.S.InitStreamingAssetPath();
            // The world must be started with its modules before LaunchModule can be fetched from
            // the kernel.
            InitGameWorld();
            FireEngine.GameWorld.gameKernel.GetModule<LaunchModule>().Launch();
            Application.quitting += OnQuit;
        }

        void Update()
        {
            // A manual pause stops world ticking through m_IsPlaying, freezes Unity time and sends
            // the world to the background. It calls OnApplicationPause so it matches an
            // application pause from the platform.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.P))
            {
                if (m_IsPaused)
                {
                    m_IsPaused = false;
                    m_IsPlaying = true;
                    Time.timeScale = 1;
                    OnApplicationPause(false);
                }
                else
                {
                    m_IsPaused = true;
                    m_IsPlaying = false;
                    Time.timeScale = 0;
                    OnApplicationPause(true);
                }
            }
            if (m_IsPlaying)
            {
                // The time-slice budgets are per frame.
                TimeSliceUtils.Reset();
                LocalSystem.S.UpdateSmoothDeltaTime();
                m_GameWorld.Update();
            }

        }

        void LateUpdate()
        {
            if (m_IsPlaying)
            {
                // A value of 0 means every frame, and it also avoids taking the modulo by zero.
                // For example, 3 runs the late update only when the frame count is divisible by 3.
                if (m_SkipFrameCount != 0 && Time.frameCount % m_SkipFrameCount != 0)
                    return;
                m_GameWorld.LateUpdate();
                Debug.ClearDeveloperConsole();
            }
        }

        void OnDestroy()
        {
            if (m_GameWorld != null)
            {
                m_GameWorld.Close();
            }
            // Unhooks the static quitting event so it does not keep calling this destroyed
            // launcher.
            Application.quitting -= OnQuit;
        }

        void OnQuit()
        {
            m_IsPlaying = false;
            // Stops ticking and raises the global quitting flag.
            ApplicationExtend.isQuiting = true;
        }

        void OnApplicationQuit()
        {
            m_IsPlaying = false;
        }

        void OnApplicationPause(bool isPause)
        {
            // Pause events can arrive when no world exists; they are ignored then.
            if (m_GameWorld == null)
                return;
            if (isPause)
                m_GameWorld.Background();
            else
                m_GameWorld.Foreground();
        }

        void InitGameWorld()
        {
            // Each module is either a shared TLogicModule singleton or a new instance, and the
            // array is passed to Start together with the LocalSystem.
            FireEngine.ILogicModule[] modules = { TLogicModule<UIModule>.S, TLogicModule<ResLoadMgr>.S,
                            TLogicModule<AssetBundleDBMgr>.S,
                            TLogicModule<AssetDBMgr>.S,
                            TLogicModule<TableMgr>.S,
                            new ResStrategyModule(),
                            new SilentUpdateModule(),
                            TLogicModule<UpdateLogModule>.S,
                            new FileListModule(),
                            new LaunchModule(),
                            new GlobalResMgrModule() };
            m_GameWorld = new FireEngine.GameWorld();
            LocalSystem system = new LocalSystem(FireEngine.GameWorld.gameKernel);
            m_GameWorld.Start(modules, system);
        }

        void InitRandomSeed()
        {
            // The seed is the current second, 0 to 59. The same seed goes to both RandomHelpler
            // and UnityEngine.Random.
            int randomSeed = System.DateTime.Now.Second;
            RandomHelpler.seed = randomSeed;
            UnityEngine.Random.InitState(randomSeed);
        }
    }
}
