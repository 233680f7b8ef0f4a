/*
 * Puts matching functions behind public methods that each forward to a private Prx counterpart.
 * Every Prx body here is an empty stub, so the class never reports busy and always reports
 * eSuccess with error code 0. It also ignores the real-time multiplay flag apart from logging it.
 * clsNetworkDll owns an instance and drives its Initialize, Update and Terminate calls.
 */
using UnityEngine;
using nspDisplay;


namespace nspPlatform
{
    public class clsMatchingDll
    {

        public clsMatchingDll()
        {
        }

        /// <summary>
        /// The public methods below only forward to these Prx methods, so changing a Prx body
        /// changes what every caller of the matching functions sees.
        /// </summary>
        private void PrxMatchingInitialize()
        {
        }

        private void PrxMatchingTerminate()
        {
        }

        private void PrxMatchingUpdate()
        {
        }

        private bool PrxMatchingIsBusy()
        {
            return false;
        }

        private enmResultCode PrxMatchingGetResult()
        {
            return enmResultCode.eSuccess;
        }

        private int PrxMatchingGetErrorCode()
        {
            return 0;
        }

        private void PrxMatchingSetRealTimeMultiPlay(bool bFlag)
        {
        }

        /// <summary>
        /// ネットワークが通信中かどうか.
        /// </summary>
        /// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
        public bool IsBusy()
        {
            return PrxMatchingIsBusy();
        }
        
	/// <summary>
        /// ネットワークの通信が失敗しているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if failed was ised, <c>false</c> otherwise.</returns>
        public bool IsFailed()
        {
            // Derived from GetResult rather than a stored flag, so it is true only when the Prx
            // result is eFailed; with the stub returning eSuccess, it stays false.
            return GetResult() == enmResultCode.eFailed;
        }

        /// <summary>
        /// ネットワーク処理の結果の取得.
        /// </summary>
        /// <returns>The result.</returns>
        public enmResultCode GetResult()
        {
            return PrxMatchingGetResult();
        }

        /// <summary>
        /// エラーコードの取得.
        /// </summary>
        /// <returns>エラーコードを返します</returns>
        public int GetErrorCode()
        {
            return PrxMatchingGetErrorCode();
        }

        /// <summary>
        /// ネットワーク機能の初期化を行います.
        /// </summary>
        public void Initialize()
        {
            this.PrxMatchingInitialize();
        }

        /// <summary>
        /// ネットワーク機能の終了を行います.
        /// </summary>
        public void Terminate()
        {
            this.PrxMatchingTerminate();
        }

        /// <summary>
        /// ネットワーク機能の更新を行います.
        /// </summary>
        public void Update()
        {
            this.PrxMatchingUpdate();
        }

        /// <summary>
        /// リアルタイムマルチプレイ参加フラグを設定する、
        /// </summary>
        /// <param name="bFlag"></param>
        public void SetRealTimeMultiPlay(bool bFlag)
        {
            // Logs before forwarding, so the call shows in the Unity log even though the stub
            // ignores the flag; bool.ToString writes True or False.
            UnityEngine.Debug.Log("SetRealTimeMultiPlay : " + bFlag.ToString());
            this.PrxMatchingSetRealTimeMultiPlay(bFlag);
        }
    }
}
