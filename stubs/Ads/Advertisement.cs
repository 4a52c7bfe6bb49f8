// Stand-in for Unity Ads' UnityEngine.Advertisements.Advertisement (library not available here).
namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Every placement is ready once initialised. A shown ad plays to the end: it is showing until
    /// the next frame, which reports Finished to the ShowOptions callback, as the SDK reports after
    /// its ad screen closes.
    /// </summary>
    public static class Advertisement
    {
        static bool _initialized;
        static bool _debugMode;
        static ShowOptions _showing;

        public static string version
        {
            get { return "stand-in"; }
        }

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool debugMode
        {
            get { return _debugMode; }
            set { _debugMode = value; }
        }

        public static bool isInitialized
        {
            get { return _initialized; }
        }

        public static bool isShowing
        {
            get { return _showing != null; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            _initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return _initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            if (!_initialized || _showing != null)
            {
                if (options.resultCallback != null)
                    options.resultCallback(ShowResult.Failed);
                return;
            }
            _showing = options;
            Engine.OnUpdate += Finish;
        }

        static void Finish()
        {
            Engine.OnUpdate -= Finish;
            ShowOptions options = _showing;
            _showing = null;
            if (options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }

        /// <summary>
        /// Stand-in API for tests: back to not initialised, dropping an ad still showing.
        /// </summary>
        public static void ResetForTests()
        {
            Engine.OnUpdate -= Finish;
            _showing = null;
            _initialized = false;
            _debugMode = false;
        }
    }
}
