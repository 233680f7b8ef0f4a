/*
 * Provides three system subsystems behind the same Prx forwarding pattern. These are an in-memory
 * list of unlocked achievements, local file save and load through pinned byte buffers, and a
 * registry that creates, looks up and frees those buffers by handle. Storage asks
 * clsPlatformSystem.System.UnsafeMemory for buffers: Save writes a buffer's bytes to disk, and
 * Load sizes a new buffer to the file and reads the file into it. The registry keeps its buffers
 * in static fields, so Initialize must run before any buffer call. Storage and the registry record
 * their last outcome for GetResult, while achievements always report eSuccess.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using nspDisplay;
using nspPlatform.nspUnsafeMemory;

namespace nspPlatform
{
    //達成度
    public class clsAchievementDll
    {
        //解除済みの達成度テーブル
        List<int> m_lstAchievement;

        public clsAchievementDll()
        {
        }

        private void PrxAchievementInitialize()
        {
            // Unlocks live only in this list, so they start empty on each Initialize and are lost
            // on Terminate; nothing here persists them.
            m_lstAchievement = new System.Collections.Generic.List<int>();
        }

        private void PrxAchievementTerminate()
        {
            // From here on, Unlock and IsUnlock dereference null and throw until Initialize runs
            // again.
            m_lstAchievement = null;
        }

        private void PrxAchievementUpdate()
        {
        }

        private bool PrxAchievementIsBusy()
        {
            return false;
        }

        private enmResultCode PrxAchievementGetResult()
        {
            return enmResultCode.eSuccess;
        }

        private void PrxAchievementUnlock(int s32Type)
        {
            // Checking first keeps each ID in the list once; unlocking 5 twice leaves a single 5.
            if (PrxAchievementIsUnlock(s32Type) == false)
            {
                //常駐させてあるListに追加
                m_lstAchievement.Add(s32Type);
            }
        }

        private bool PrxAchievementIsUnlock(int s32Type)
        {
            // Linear scan over the IDs unlocked since the last Initialize.
            return m_lstAchievement.Contains(s32Type);
        }

        /// <summary>
        /// 処理中かどうか.
        /// </summary>
        /// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
        public bool IsBusy()
        {
            return PrxAchievementIsBusy();
        }
        /// <summary>
        /// 処理が失敗しているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if failed was ised, <c>false</c> otherwise.</returns>
        public bool IsFailed()
        {
            // PrxAchievementGetResult always returns eSuccess, so this is always false.
            return GetResult() == enmResultCode.eFailed;
        }

        public bool IsUnlock(int s32Type)
        {
            return PrxAchievementIsUnlock(s32Type);
        }

        /// <summary>
        /// 達成度処理の結果の取得.
        /// </summary>
        /// <returns>The result.</returns>
        public enmResultCode GetResult()
        {
            return PrxAchievementGetResult();
        }

        /// <summary>
        /// 達成度機能の初期化を行います.
        /// </summary>
        public void Initialize()
        {
            this.PrxAchievementInitialize();
        }

        /// <summary>
        /// 達成度機能の終了を行います.
        /// </summary>
        public void Terminate()
        {
            this.PrxAchievementTerminate();
        }

        public void Update()
        {
            this.PrxAchievementUpdate();
        }

        //=====================================================
        //Application Function.
        //=====================================================
        /// <summary>
        /// 達成度を解除します.
        /// </summary>
        /// <param name="s32Type">Achievement type.</param>
        public void Unlock(int s32Type)
        {
            PrxAchievementUnlock(s32Type);
        }
    }
}

namespace nspPlatform
{
    public class clsLocalStrageDll
    {
        /// <summary>
        /// Outcome of the last Save, Load or Delete; each of those calls overwrites it, and before
        /// any call it holds the enum's default value.
        /// </summary>
        private enmResultCode m_eResult;
				
		/// <summary>
		/// Starts at None because a default stcHandle has ID 0, which is a key the registry really
		/// hands out.
		/// </summary>
		private nspUnsafeMemory.stcHandle m_sSaveHandle = nspUnsafeMemory.stcHandle.None;
		/// <summary>
		/// Handle of the buffer filled by the last Load; each Load replaces it and
		/// DestroyLoadBuffer resets it to None.
		/// </summary>
		private nspUnsafeMemory.stcHandle m_sLoadHandle = nspUnsafeMemory.stcHandle.None;

        public clsLocalStrageDll()
        {
        }

        private void PrxStrageInitialize()
        {
        }

        private void PrxStrageTerminate()
        {
        }

        private void PrxStrageUpdate()
        {
        }

        private bool PrxStrageIsBusy()
        {
            return false;
        }

        private enmResultCode PrxStrageGetResult()
        {
            return m_eResult;
        }

        private int PrxStrageGetErrorCode()
        {
            return 0;
        }

        /// <summary>
        /// Writes the whole buffer behind sHandle to sPath, replacing any existing file; the write
        /// ignores any stream offset.
        /// </summary>
        private void PrxStrageSave(string sPath, nspUnsafeMemory.stcHandle sHandle)
        {
            nspUnsafeMemory.clsStream cStream = null; 
            // GetBuffer yields null for None or for a handle no longer registered, for example
            // when CreateSaveBuffer was never called.
            clsPlatformSystem.System.UnsafeMemory.GetBuffer(sHandle, out cStream);
            if(cStream == null)
            {
                m_eResult = enmResultCode.eFailed;
                return;
            }

            //Delete File.
            if(File.Exists(sPath) == true)
            {
                // A delete that throws, such as on a read-only or locked file, ends the save with
                // eFailed before anything is written.
                try
                {
                    File.Delete(sPath);
                }

                catch (Exception e)
                {
                    this.m_eResult = enmResultCode.eFailed;
                    Debug.LogError(e.ToString());              
                    return;
                }
            }
            
            //Create File.
            FileStream objFileStream = null;                //File IO

            // Exceptions from File.Create, such as a missing directory, are not caught here and
            // reach the caller, leaving m_eResult from the previous call.
            objFileStream = File.Create(sPath);
            if(objFileStream == Stream.Null)
            {
                this.m_eResult = enmResultCode.eFailed;
                Debug.LogWarning(sPath + " WriteLocalFile Error. Didn't write File.\n");
                return;
            }

				// Writes the buffer's full allocated size: a 64-byte save buffer holding 10 bytes
				// of data still produces a 64-byte file.
				objFileStream.Write(cStream.UnsafeBuffer.ByteArray, 0, cStream.UnsafeBuffer.Size);
            objFileStream.Close();
            
            this.m_eResult = enmResultCode.eSuccess;
        }

        private void PrxStrageLoad(string sPath)
        {
            // Frees the previous load buffer first, so repeated loads don't pile up buffers in the
            // registry.
            if(!m_sLoadHandle.IsInvalid())
            {
                DestroyLoadBuffer();
            }

            if(File.Exists(sPath) == true)
            {
                FileStream objFileStream = null;                //File IO

                objFileStream = new FileStream(sPath, FileMode.Open, FileAccess.Read);
                if(objFileStream != Stream.Null)
                {
		            //Create Unsafe Buffer.
                    this.m_sLoadHandle = clsPlatformSystem.System.UnsafeMemory.CreateBuffer((int)objFileStream.Length);
                    // CreateBuffer rejects a size of 0, so an empty file ends here with eFailed
                    // and no load buffer.
                    if(this.m_sLoadHandle.IsInvalid())
                    {
                        objFileStream.Close();
                        this.m_eResult = enmResultCode.eFailed;
                        Debug.LogWarning(sPath + " Unsafe Memory Do not Allocate.\n");
                        return;
                    }
				    
				    nspUnsafeMemory.clsStream cStream = null;
                    clsPlatformSystem.System.UnsafeMemory.GetBuffer(this.m_sLoadHandle, out cStream);

                    // Stream.Read may return fewer bytes than asked, so the loop advances until
                    // the length is used up or Read returns 0; a 10-byte file read as 6 then 4
                    // bytes fills offsets 0 to 9.
                    int s32Offset = 0;
                    int s32Length = (int)(objFileStream.Length);
                    while(s32Length > 0)
                    {
                        int s32ReadLength = objFileStream.Read(cStream.UnsafeBuffer.ByteArray, s32Offset, s32Length);
                        if(s32ReadLength == 0) break;
                        s32Offset += s32ReadLength;
                        s32Length -= s32ReadLength;
                    }
                    objFileStream.Close();
                }
            }
            else
            {
                // The old load buffer was already freed above, so a missing file also leaves
                // m_sLoadHandle at None.
                this.m_eResult = enmResultCode.eFailed;
                Debug.LogWarning(sPath + " ReadLocalFile Error. Not found File.\n");
                return;
            }

            // Also reached when Read stopped early with 0, in which case the unread tail of the
            // new buffer keeps its zero bytes.
            this.m_eResult = enmResultCode.eSuccess;

        }

        private void PrxStrageDelete(string sPath)
        {
            // A missing file reports eFailed and a deleted one eSuccess. File.Delete exceptions are
            // not caught and reach the caller.
            if(File.Exists(sPath) == false)
            {
                // Exceptions from File.Delete are not caught here and reach the caller.
                this.m_eResult = enmResultCode.eFailed;
                Debug.LogWarning(sPath + " ReadLocalFile Error. Not found File.\n");
                return;
            }
            File.Delete(sPath);
            this.m_eResult = enmResultCode.eSuccess;
        }

        private nspUnsafeMemory.stcHandle PrxStrageGetLoadUnsafeBufferHandle()
        {
            return this.m_sLoadHandle;
        }

        //=====================================================
        //Platform Function.
        //=====================================================
        /// <summary>
        /// 処理中かどうか.
        /// </summary>
        /// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
        public bool IsBusy()
        {
            return PrxStrageIsBusy();
        }
        /// <summary>
        /// 処理が失敗しているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if failed was ised, <c>false</c> otherwise.</returns>
        public bool IsFailed()
        {
            return GetResult() == enmResultCode.eFailed;
        }

        /// <summary>
        /// ローカルストレージ処理の結果の取得.
        /// </summary>
        /// <returns>The result.</returns>
        public enmResultCode GetResult()
        {
            return PrxStrageGetResult();
        }

        /// <summary>
        /// エラーコードの取得.
        /// </summary>
        /// <returns>The error code.</returns>
        public int GetErrorCode()
        {
            return PrxStrageGetErrorCode();
        }

        /// <summary>
        /// ローカルストレージ機能の初期化を行います.
        /// </summary>
        public void Initialize()
        {
            this.PrxStrageInitialize();
        }

        /// <summary>
        /// ローカルストレージ機能の終了を行います.
        /// </summary>
        public void Terminate()
        {
            this.PrxStrageTerminate();
        }

        /// <summary>
        /// ローカルストレージ機能の更新を行います.
        /// </summary>
        public void Update()
        {
            this.PrxStrageUpdate();
        }

        //=====================================================
        //Application Function.
        //=====================================================
        public void Save(string sPath)
        {
            // Requires CreateSaveBuffer first; while m_sSaveHandle is still None, the save ends
            // with eFailed.
            PrxStrageSave(sPath, m_sSaveHandle);
        }

        public void Load(string sPath)
        {
            PrxStrageLoad(sPath);
        }

        public void Delete(string sPath)
        {
            PrxStrageDelete(sPath);
        }

        /// <summary>
        /// Replaces any existing save buffer, so streams taken from GetSaveBuffer before this call
        /// must be fetched again. A size of 0 or less leaves an invalid handle, and Save then
        /// fails.
        /// </summary>
        public void CreateSaveBuffer(int s32Size)
        {
            if(!m_sSaveHandle.IsInvalid())
            {
                DestroySaveBuffer();
            }
            m_sSaveHandle = clsPlatformSystem.System.UnsafeMemory.CreateBuffer(s32Size);
        }

        public void DestroySaveBuffer()
        {
            // DeleteBuffer resets the handle to None, so calling this twice does nothing the
            // second time.
            clsPlatformSystem.System.UnsafeMemory.DeleteBuffer(ref m_sSaveHandle);
        }

        /// <summary>
        /// Returns a new stream at offset 0 over the save buffer, or null when there is none; write
        /// into it, then call Save.
        /// </summary>
        public void GetSaveBuffer(ref nspUnsafeMemory.clsStream cStream)
        {
            cStream = null;
            clsPlatformSystem.System.UnsafeMemory.GetBuffer(m_sSaveHandle, out cStream);
        }

        /// <summary>
        /// The stream is null unless a Load has succeeded since the last DestroyLoadBuffer; it
        /// starts reading at offset 0.
        /// </summary>
        public void GetLoadBuffer(ref nspUnsafeMemory.clsStream cStream)
        {
            cStream = null;
            m_sLoadHandle = PrxStrageGetLoadUnsafeBufferHandle();
            if(!m_sLoadHandle.IsInvalid())
            {
                clsPlatformSystem.System.UnsafeMemory.GetBuffer(m_sLoadHandle, out cStream);
            }
        }

        public void DestroyLoadBuffer()
        {
            clsPlatformSystem.System.UnsafeMemory.DeleteBuffer(ref m_sLoadHandle);
        }	
    }
}


public static class DictionaryExtensions
{
    /// <summary>
    /// Returns false for a null key instead of letting Dictionary.ContainsKey throw
    /// ArgumentNullException; for a value-type TKey, the null check is never true.
    /// </summary>
    public static bool ContainsKeyNullable<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key)
    {
        if (key == null)
        {
            return false;
        }

        return self.ContainsKey(key);
    }
}

namespace nspPlatform
{
    public class clsUnsafeMemoryDll
    {
        /// <summary>
        /// Next candidate ID. It is static, so it and the dictionary are shared by every
        /// clsUnsafeMemoryDll instance.
        /// </summary>
        private static uint t_u32UniqUnsafeBufferHandle;
        /// <summary>
        /// Maps handle IDs to pinned buffers. It is null until Initialize and again after
        /// Terminate, and any create, get or delete in those states throws.
        /// </summary>
        private static Dictionary<uint, nspUnsafeMemory.stcBuffer> t_dicUnsafeBuffer;
        /// <summary>
        /// Per-instance outcome of the last create, get or delete, even though the buffers
        /// themselves are shared.
        /// </summary>
        private enmResultCode m_eResult;

        public clsUnsafeMemoryDll()
        {
        }

        private void PrxUnsafeMemoryInitialize()
        {
            t_u32UniqUnsafeBufferHandle = 0;
            t_dicUnsafeBuffer = new Dictionary<uint, nspUnsafeMemory.stcBuffer>();
        }

        private void PrxUnsafeMemoryTerminate()
        {
            // Frees each buffer's pin before clearing, so handles still held by callers no longer
            // resolve.
            foreach(KeyValuePair<uint, nspUnsafeMemory.stcBuffer> sBuffer in t_dicUnsafeBuffer)
            {
                sBuffer.Value.Reset();
            }
            t_dicUnsafeBuffer.Clear();
            t_dicUnsafeBuffer = null;
            t_u32UniqUnsafeBufferHandle = 0;
        }

        private void PrxUnsafeMemoryUpdate()
        {
        }

        private bool PrxUnsafeMemoryIsBusy()
        {
            return false;
        }

        private enmResultCode PrxUnsafeMemoryGetResult()
        {
            return this.m_eResult;
        }

        private int PrxUnsafeMemoryGetErrorCode()
        {
            return 0;
        }

        private nspUnsafeMemory.stcHandle PrxUnsafeMemoryCreateBuffer(int s32Size)
        {
            // A size of 0 or less fails with eFailed and an invalid handle rather than producing
            // an empty buffer.
            if(s32Size <= 0)
            {
                this.m_eResult = enmResultCode.eFailed;
                return new nspUnsafeMemory.stcHandle(nspUnsafeMemory.stcHandle.InvalidID);
            }
            // The counter is not advanced after an add, so the next create finds its own key taken
            // and steps on: the first call returns 0, the second 1. After deleting 0, the next
            // create returns 2, so deleted IDs below the counter are not reused.
            while(t_dicUnsafeBuffer.ContainsKey(t_u32UniqUnsafeBufferHandle))
            {
                //登録済みのKeyが生成されるのを防ぐ.
                //Generation prevent key already registered.
                t_u32UniqUnsafeBufferHandle++;
            }
            //Dictionaryに生成したBufferを追加.
            t_dicUnsafeBuffer.Add(t_u32UniqUnsafeBufferHandle, new nspUnsafeMemory.stcBuffer(s32Size));
            m_eResult = enmResultCode.eSuccess;
            return new nspUnsafeMemory.stcHandle(t_u32UniqUnsafeBufferHandle);
        }

        private bool PrxUnsafeMemoryGetBuffer(nspUnsafeMemory.stcHandle sHandle, ref nspUnsafeMemory.stcBuffer rsData)
        {
            //Check Unsafe Buffer ID.
            if(t_dicUnsafeBuffer.ContainsKey(sHandle.ID))
            {
                m_eResult = enmResultCode.eSuccess;
                // stcBuffer is a struct, so rsData receives a copy that still shares the
                // registered array and pinned address.
                rsData = t_dicUnsafeBuffer[sHandle.ID];
                return true;
            }
            m_eResult = enmResultCode.eFailed;
            return false;
        }

        private void PrxUnsafeMemoryDeleteBuffer(nspUnsafeMemory.stcHandle sHandle)
        {
            //Delete Unsafe Buffer.
            if(t_dicUnsafeBuffer.ContainsKey(sHandle.ID))
            {
                // Frees the pin before removing the entry; an unknown ID is skipped but still
                // reports eSuccess.
                t_dicUnsafeBuffer[sHandle.ID].Reset();
                t_dicUnsafeBuffer.Remove(sHandle.ID);
            }
            m_eResult = enmResultCode.eSuccess;
        }

        //=====================================================
        //Platform Function.
        //=====================================================
        /// <summary>
        /// 処理中かどうか.
        /// </summary>
        /// <returns><c>true</c>, if busy was ised, <c>false</c> otherwise.</returns>
        public bool IsBusy()
        {
            return PrxUnsafeMemoryIsBusy();
        }
        /// <summary>
        /// 処理が失敗しているかどうか.
        /// </summary>
        /// <returns><c>true</c>, if failed was ised, <c>false</c> otherwise.</returns>
        public bool IsFailed()
        {
            return GetResult() == enmResultCode.eFailed;
        }

        /// <summary>
        /// 非管理メモリ処理の結果の取得.
        /// </summary>
        /// <returns>The result.</returns>
        public enmResultCode GetResult()
        {
            return PrxUnsafeMemoryGetResult();
        }

        /// <summary>
        /// エラーコードの取得.
        /// </summary>
        /// <returns>The error code.</returns>
        public int GetErrorCode()
        {
            return PrxUnsafeMemoryGetErrorCode();
        }

        /// <summary>
        /// 非管理メモリ機能の初期化を行います.
        /// </summary>
        public void Initialize()
        {
            this.PrxUnsafeMemoryInitialize();
        }

        /// <summary>
        /// 非管理メモリ機能の終了を行います.
        /// </summary>
        public void Terminate()
        {
            this.PrxUnsafeMemoryTerminate();
        }

        /// <summary>
        /// 非管理メモリ機能の更新を行います.
        /// </summary>
        public void Update()
        {
            this.PrxUnsafeMemoryUpdate();
        }

        //=====================================================
        //Application Function.
        //=====================================================
        /// <summary>
        /// 共有バッファの生成.
        /// </summary>
        /// <param name="s32Size">Size of S32.</param>
        public nspUnsafeMemory.stcHandle CreateBuffer(int s32Size)
        {
            return PrxUnsafeMemoryCreateBuffer(s32Size);
        }

        /// <summary>
        /// 共有バッファの取得.
        /// unsafeバッファからメモリストリームを生成します。
        /// </summary>
        /// <param name="sHandle">S handle.</param>
        /// <param name="cStream">Stream.</param>
        public void GetBuffer(nspUnsafeMemory.stcHandle sHandle, out nspUnsafeMemory.clsStream cStream)
        {
            cStream = null;
            nspUnsafeMemory.stcBuffer sBuffer = new nspUnsafeMemory.stcBuffer();
            // cStream stays null for an unknown handle, so callers must check it before use.
            if(PrxUnsafeMemoryGetBuffer(sHandle, ref sBuffer))
            {
                cStream = new nspUnsafeMemory.clsStream(sBuffer);
            }
        }

        /// <summary>
        /// 共有バッファの破棄.
        /// 渡したハンドルはinvalidにクリアされます。
        /// </summary>
        /// <param name="sHandle">S handle.</param>
        public void DeleteBuffer(ref nspUnsafeMemory.stcHandle sHandle)
        {
            PrxUnsafeMemoryDeleteBuffer(sHandle);
            sHandle = nspUnsafeMemory.stcHandle.None;
        }
    }

}
