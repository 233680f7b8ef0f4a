/*
 * Groups achievements, local storage and the buffer registry under one object with shared
 * lifecycle and status calls. Initialize brings up the buffer registry before storage and
 * achievements, and Terminate tears them down in reverse so the registry goes last. Update runs
 * the object's own stub and then each part. IsBusy asks storage and achievements, while IsFailed
 * also includes the registry's last result.
 */
using UnityEngine;

using nspDisplay;

using nspPlatform;

namespace nspPlatform
{
    /// <summary>
    /// システム処理のインターフェース.
    /// </summary>
    public class clsSystemDll
    {
        // システム機能（サブシステム）で実現される機能部
        // system(subsystem)realized function part
        // * メモリ機能				// * memory function
        //   - 非管理メモリ機能
        //   - ローカルストレージ機能
        // * 達成度機能				// * Achievement function

        private clsAchievementDll m_cAchievement = new clsAchievementDll();
        private clsLocalStrageDll m_cStrage = new clsLocalStrageDll();
        private clsUnsafeMemoryDll m_cUnsafeMemory = new clsUnsafeMemoryDll ();
        public clsSystemDll()
        {
        }

        private void PrxSystemInitialize()
        {
        }


        private void PrxSystemTerminate()
        {
        }

        private void PrxSystemUpdate()
        {
        }

        private bool PrxSystemIsBusy()
        {
            return false;
        }

        private enmResultCode PrxSystemGetResult()
        {
            return enmResultCode.eSuccess;
        }

        private int PrxSystemGetErrorCode()
        {
            return 0;
        }

        //プロパティ

        public clsAchievementDll Achievement
        {
            get
            {
                return m_cAchievement;
            }
        }

        public clsLocalStrageDll Strage
        {
            get
            {
                return m_cStrage;
            }
        }

        public clsUnsafeMemoryDll UnsafeMemory
        {
            get
            {
                return m_cUnsafeMemory;
            }
        }

        /// <summary>
        /// 処理中かどうか.
        /// </summary>
        /// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
        public bool IsBusy()
        {
            // UnsafeMemory is not asked here; its IsBusy is always false.
            return (PrxSystemIsBusy() || this.m_cStrage.IsBusy() || this.m_cAchievement.IsBusy());
        }

        /// <summary>
        /// 処理が失敗しているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if failed was ised, <c>false</c> otherwise.</returns>
        public bool IsFailed()
        {
            // A failed storage call or buffer lookup keeps this true until a later call on that
            // part succeeds and overwrites its result.
            return (GetResult() == enmResultCode.eFailed || this.Achievement.IsFailed() || this.Strage.IsFailed() || this.UnsafeMemory.IsFailed());
        }

        /// 結果の取得
        /// Get result
        /// <returns>result.</returns>
        public enmResultCode GetResult()
        {
            return PrxSystemGetResult();
        }

        /// エラーコードの取得
        /// Get error code.
        /// <returns>error code.</returns>
        public int GetErrorCode()
        {
            return PrxSystemGetErrorCode();
        }

        /// <summary>
        /// システム機能の初期化を行います.
        /// </summary>
        public void Initialize()
        {
            this.PrxSystemInitialize();

            // The registry's static dictionary must exist before storage creates or fetches
            // buffers, so UnsafeMemory starts first.
            this.UnsafeMemory.Initialize();
            this.Strage.Initialize();

            this.Achievement.Initialize();
        }


        /// <summary>
        /// システム機能の終了を行います.
        /// </summary>
        public void Terminate()
        {
            // Achievements drop their unlock list here, so unlocks recorded before Terminate are
            // gone after the next Initialize.
            this.Achievement.Terminate();
            
            this.Strage.Terminate();
            // Goes last because its Terminate frees every buffer still in the static registry and
            // nulls the dictionary, after which no buffer call works until Initialize.
            this.UnsafeMemory.Terminate();

            this.PrxSystemTerminate();
        }

        /// <summary>
        /// システム機能の更新を行います.
        /// </summary>
        public void Update()
        {
            // Runs the object's own stub, then achievements, storage and the registry in turn; all
            // four Update bodies shown are empty.
            this.PrxSystemUpdate();

            this.Achievement.Update();

            this.Strage.Update();
            this.UnsafeMemory.Update();
        }

    }

}
