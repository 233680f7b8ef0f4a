/*
 * Joins the network layer and its matching and ranking parts behind one object. Each lifecycle
 * call runs the layer's own Prx stub and also forwards to both parts. IsBusy and IsFailed report
 * true if the layer or either part does. A separate active flag, set by RequestStart and cleared
 * by RequestEnd, records whether communication was started. With the stubs shown, busy and failed
 * stay false.
 */
using Steamworks;
using nspDisplay;

using nspPlatform;


//=========================================================
//プラットフォーム固有処理
//Network processing unique to the platform
//=========================================================
namespace nspPlatform
{
    /// <summary>
    /// ネットワーク処理のインターフェース.
    /// </summary>
    public class clsNetworkDll
    {
        /// <summary>
        /// False at construction; only RequestStart sets it and only RequestEnd clears it.
        /// </summary>
        private bool m_bActive;

        /// <summary>
        /// Both parts are created with this object, so the Matching and Ranking properties never
        /// return null.
        /// </summary>
        private clsMatchingDll m_cMatching = new clsMatchingDll();
        private clsRankingDll m_cRanking = new clsRankingDll();

        public clsNetworkDll()
        {
        }

        private void PrxNetworkInitialize()
        {
        }

        private void PrxNetworkTerminate()
        {
        }

        private void PrxNetworkUpdate()
        {
        }

        private bool PrxNetworkIsBusy()
        {
            return false;
        }

        private enmResultCode PrxNetworkGetResult()
        {
            return enmResultCode.eSuccess;
        }


        private int PrxNetworkGetErrorCode()
        {
            return 0;
        }

        private void PrxNetworkRequestStart()
        {
        }


        private void PrxNetworkRequestEnd()
        {
        }

        /// <summary>
        /// マッチング専用DLLの取得.
        /// </summary>
        public clsMatchingDll Matching
        {
            get
            {
                return this.m_cMatching;
            }
        }

        /// <summary>
        /// ランキング専用DLLの取得.
        /// </summary>
        public clsRankingDll Ranking
        {
            get
            {
                return this.m_cRanking;
            }
        }

        /// <summary>
        /// ネットワークが通信中かどうか.
        /// </summary>
        /// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
        public bool IsBusy()
        {
            // Short-circuit OR: once one part reports busy, the rest are not queried.
            return (PrxNetworkIsBusy() || this.m_cMatching.IsBusy() || this.m_cRanking.IsBusy());
        }
        /// <summary>
        /// ネットワークの通信が失敗しているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if failed was ised, <c>false</c> otherwise.</returns>
        public bool IsFailed()
        {
            return (GetResult() == enmResultCode.eFailed || this.Matching.IsFailed() || this.Ranking.IsFailed());
        }

        /// 通信中かどうか取得
        /// Get whether communicating.
        /// <returns>Communication Flag.</returns>
        public bool IsActive()
        {
            return this.m_bActive;
        }

        /// <summary>
        /// ネットワーク処理の結果の取得.
        /// </summary>
        /// <returns>The result.</returns>
        public enmResultCode GetResult()
        {
            return PrxNetworkGetResult();
        }

        /// <summary>
        /// エラーコードの取得.
        /// </summary>
        /// <returns>The error code.</returns>
        public int GetErrorCode()
        {
            return PrxNetworkGetErrorCode();
        }

        /// <summary>
        /// ネットワーク機能の初期化を行います.
        /// </summary>
        public void Initialize()
        {
            this.PrxNetworkInitialize();

            this.Matching.Initialize();
            this.Ranking.Initialize();
        }

        /// <summary>
        /// ネットワーク機能の終了を行います.
        /// </summary>
        public void Terminate()
        {
            // Teardown runs in the reverse order of Initialize: ranking, matching, then the layer
            // itself.
            this.Ranking.Terminate();
            this.Matching.Terminate();

            this.PrxNetworkTerminate();
        }

        /// <summary>
        /// ネットワーク機能の更新を行います.
        /// </summary>
        public void Update()
        {
            this.PrxNetworkUpdate();

            // Update runs ranking before matching, the opposite of Initialize's order.
            this.Ranking.Update();
            this.Matching.Update();
        }

        /// <summary>
        /// 通信を開始する.
        /// </summary>
        public bool RequestStart()
        {
            // A second start while active is refused with false, so the Prx start runs once per
            // start and end pair.
            if (this.m_bActive)
            {
                return false;
            }

            this.PrxNetworkRequestStart();
            this.m_bActive = true;
            return true;
        }

        /// <summary>
        /// 通信を終了する.
        /// </summary>
        public void RequestEnd()
        {
            // Always runs the Prx end and clears the flag, even if RequestStart was never called.
            this.PrxNetworkRequestEnd();
            this.m_bActive = false;
        }
    }

}
