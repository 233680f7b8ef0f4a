/*
 * Puts ranking functions behind public methods that each forward to a private Prx stub, split into
 * platform lifecycle calls and application calls. The stubs do nothing: the class is never busy
 * and reports eSuccess with error 0. It ignores record and download requests, and its board and
 * score queries return false without touching their ref arguments. clsNetworkDll owns one instance
 * and runs its Initialize, Update and Terminate.
 */
using UnityEngine;
using nspDisplay;

namespace nspPlatform
{
    public class clsRankingDll
    {
        public clsRankingDll()
        {
        }

        private void PrxRankingInitialize()
        {
        }

        private void PrxRankingTerminate()
        {
        }

        private void PrxRankingUpdate()
        {
        }

        private bool PrxRankingIsBusy()
        {
            return false;
        }

        private enmResultCode PrxRankingGetResult()
        {
            return enmResultCode.eSuccess;
        }

        private int PrxRankingGetErrorCode()
        {
            return 0;
        }

        /// <summary>
        /// Request structs are passed by ref, so a Prx body could read them without a copy or write
        /// back into the caller's struct; these stubs do neither.
        /// </summary>
        private void PrxRankingRequestRecord(ref nspRanking.stcRecordRequest rsRequest)
        {
        }

        private void PrxRankingRequestDownload(ref nspRanking.stcDonwloadRequest rsRequest)
        {
        }

        /// <summary>
        /// Returns false and leaves rsInfo as the caller set it, so false has to be read as no
        /// board data.
        /// </summary>
        private bool PrxRankingGetBoardInfo(ref nspRanking.stcBoardInfo rsInfo)
        {
            return false;
        }

        /// <summary>
        /// The stub ignores both s32TableNo and rsInfo and returns false.
        /// </summary>
        private bool PrxRankingGetScoreInfo(ref nspRanking.stcScoreInfo rsInfo, int s32TableNo)
        {
            return false;
        }

        private void PrxRankingClearDownloadData()
        {
        }

        //=====================================================
        //Platform Function.
        //=====================================================
        /// <summary>
        /// ネットワークが通信中かどうか.
        /// </summary>
        /// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
        public bool IsBusy()
        {
            return PrxRankingIsBusy();
        }

        /// <summary>
        /// ネットワークの通信が失敗しているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if failed was ised, <c>false</c> otherwise.</returns>
        public bool IsFailed()
        {
            // True only when GetResult is eFailed, which the stub never returns.
            return GetResult() == enmResultCode.eFailed;
        }

        /// <summary>
        /// ネットワーク処理の結果の取得.
        /// </summary>
        /// <returns>The result.</returns>
        public enmResultCode GetResult()
        {
            return PrxRankingGetResult();
        }

        /// <summary>
        /// エラーコードの取得.
        /// </summary>
        /// <returns>The error code.</returns>
        public int GetErrorCode()
        {
            return PrxRankingGetErrorCode();
        }

        /// <summary>
        /// ネットワーク機能の初期化を行います.
        /// </summary>
        public void Initialize()
        {
            this.PrxRankingInitialize();
        }

        /// <summary>
        /// ネットワーク機能の終了を行います.
        /// </summary>
        public void Terminate()
        {
            this.PrxRankingTerminate();
        }

        /// <summary>
        /// ネットワーク機能の更新を行います.
        /// </summary>
        public void Update()
        {
            this.PrxRankingUpdate();
        }

        //=====================================================
        //Application Function.
        //=====================================================
        public void RequestRecord(ref nspRanking.stcRecordRequest rsRecord)
        {
            PrxRankingRequestRecord(ref rsRecord);
        }

        public void RequestDownload(ref nspRanking.stcDonwloadRequest rsRequest)
        {
            PrxRankingRequestDownload(ref rsRequest);
        }

        /// <summary>
        /// Check the return value before using rsInfo; with the stub it is always false and rsInfo
        /// is unchanged.
        /// </summary>
        public bool GetBoardInfo(ref nspRanking.stcBoardInfo rsInfo)
        {
            return PrxRankingGetBoardInfo(ref rsInfo);
        }

        public bool GetScoreInfo(ref nspRanking.stcScoreInfo rsInfo, int s32TableNo)
        {
            return PrxRankingGetScoreInfo(ref rsInfo, s32TableNo);
        }

        public void ClearDownloadData()
        {
            PrxRankingClearDownloadData();
        }
    }
}
