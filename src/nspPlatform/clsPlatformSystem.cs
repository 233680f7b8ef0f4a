namespace nspPlatform
{
    /// <summary>
    /// プラットフォーム処理の起動. Unity calls Initialize at boot, Update each frame and
    /// Terminate at quit.
    /// </summary>
    public static class clsPlatformSystem
    {
        private static clsSystemDll t_cSystem = new clsSystemDll();
        private static clsNetworkDll t_cNetwork = new clsNetworkDll();

        /// <summary>
        /// システム処理の取得.
        /// </summary>
        public static clsSystemDll System
        {
            get
            {
                return t_cSystem;
            }
        }

        /// <summary>
        /// ネットワーク処理の取得.
        /// </summary>
        public static clsNetworkDll Network
        {
            get
            {
                return t_cNetwork;
            }
        }

        /// <summary>
        /// プラットフォーム機能の初期化を行います.
        /// </summary>
        public static void Initialize()
        {
            t_cSystem.Initialize();
            t_cNetwork.Initialize();
        }

        /// <summary>
        /// プラットフォーム機能の更新を行います.
        /// </summary>
        public static void Update()
        {
            t_cSystem.Update();
            t_cNetwork.Update();
        }

        /// <summary>
        /// プラットフォーム機能の終了を行います.
        /// </summary>
        public static void Terminate()
        {
            // Reverse order of Initialize.
            t_cNetwork.Terminate();
            t_cSystem.Terminate();
        }
    }
}
