/*
 * xUnit tests for the platform layer: a restart, saving and loading through Strage, buffer
 * handles, stream reads and writes, achievements, the network session and a dictionary helper.
 * Each test class derives from clsLayerTest. xUnit makes a new instance for each test, so each
 * test starts after a fresh Initialize and ends with Dispose, which frees the Strage buffers,
 * calls Terminate and deletes the temporary folder. Parallel runs are switched off because every
 * test shares the static layer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using nspPlatform;
using nspPlatform.nspUnsafeMemory;
using Xunit;

// clsPlatformSystem and clsUnsafeMemoryDll's table are static, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nspTests
{
    /// <summary>
    /// Starts the layer as Unity does and ends it after each test, with files in a fresh folder.
    /// </summary>
    public abstract class clsLayerTest : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so each test has its own folder
        /// before Initialize.
        /// </summary>
        protected readonly string m_sFolder = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// The System property returns the same static object each time, so this reference is still
        /// usable after a Terminate and Initialize inside a test.
        /// </summary>
        protected readonly clsSystemDll m_cSystem = clsPlatformSystem.System;

        protected clsLayerTest()
        {
            clsPlatformSystem.Initialize();
        }

        public void Dispose()
        {
            // Strage keeps its handles over Terminate, so they are released before it.
            m_cSystem.Strage.DestroySaveBuffer();
            m_cSystem.Strage.DestroyLoadBuffer();
            clsPlatformSystem.Terminate();
            // Recursive, so saved files go with the folder.
            Directory.Delete(m_sFolder, true);
        }

        protected clsStream CreateStream(int s32Size)
        {
            clsStream cStream;
            // The handle is not kept; the buffer is dropped with the rest of the memory state at
            // Terminate.
            m_cSystem.UnsafeMemory.GetBuffer(m_cSystem.UnsafeMemory.CreateBuffer(s32Size), out cStream);
            return cStream;
        }
    }

    /// <summary>
    /// Under default sequential layout this takes 16 bytes: an int at 0, a float at 4 and a long at
    /// 8.
    /// </summary>
    public struct stcSaveData
    {
        public int s32Stage;
        public float f32Time;
        public long s64Score;
    }

    public class clsStartTests : clsLayerTest
    {
        [Fact]
        public void EveryServiceAnswersAndRestartDropsState()
        {
            m_cSystem.Achievement.Unlock(3);
            stcHandle sHandle = m_cSystem.UnsafeMemory.CreateBuffer(4);
            clsPlatformSystem.Update();
            // One Update is enough for both systems to be idle and not failed.
            Assert.False(m_cSystem.IsBusy() || m_cSystem.IsFailed());
            Assert.False(clsPlatformSystem.Network.IsBusy() || clsPlatformSystem.Network.IsFailed());

            clsPlatformSystem.Terminate();
            // After Terminate, Achievement access throws NullReferenceException, so services exist
            // only between Initialize and Terminate.
            Assert.Throws<NullReferenceException>(() => m_cSystem.Achievement.IsUnlock(3));
            clsPlatformSystem.Initialize();

            // Neither the unlock nor the buffer made before the restart survives it.
            Assert.False(m_cSystem.Achievement.IsUnlock(3));
            clsStream cStream;
            m_cSystem.UnsafeMemory.GetBuffer(sHandle, out cStream);
            Assert.Null(cStream);
        }
    }

    public class clsStrageTests : clsLayerTest
    {
        [Fact]
        public void SaveAndLoadGiveBackTheGame()
        {
            string sPath = Path.Combine(m_sFolder, "slot1.sav");
            stcSaveData sData = new stcSaveData { s32Stage = 3, f32Time = 12.5f, s64Score = 123456789012 };
            int[] aryRank = { 7, 8, 9 };
            clsStream cStream = null;
            // 40 bytes leave room for the 16-byte struct and the 12-byte array.
            m_cSystem.Strage.CreateSaveBuffer(40);
            m_cSystem.Strage.GetSaveBuffer(ref cStream);
            cStream.Write(ref sData);
            cStream.WriteArray(ref aryRank);
            m_cSystem.Strage.Save(sPath);
            // The file is 40 bytes, although only 28 were written, so Save writes the whole
            // buffer.
            Assert.Equal(40, new FileInfo(sPath).Length);

            m_cSystem.Strage.Load(sPath);
            // cStream now points at the load buffer, not the save buffer.
            m_cSystem.Strage.GetLoadBuffer(ref cStream);
            stcSaveData sRead = new stcSaveData();
            int[] aryRead = new int[3];
            cStream.Read(ref sRead);
            cStream.ReadArray(ref aryRead, 3);
            Assert.False(m_cSystem.IsFailed());
            Assert.Equal(sData, sRead);
            Assert.Equal(aryRank, aryRead);
        }

        [Fact]
        public void SaveWithoutBufferFailsAndWritesNothing()
        {
            string sPath = Path.Combine(m_sFolder, "slot1.sav");
            // No save buffer exists here, because the previous test's Dispose destroyed it.
            m_cSystem.Strage.Save(sPath);
            Assert.True(m_cSystem.Strage.IsFailed());
            Assert.False(File.Exists(sPath));
        }

        [Fact]
        public void LoadOfMissingFileFailsWithNoBuffer()
        {
            clsStream cStream = null;
            m_cSystem.Strage.Load(Path.Combine(m_sFolder, "missing.sav"));
            m_cSystem.Strage.GetLoadBuffer(ref cStream);
            // A Strage failure also shows through the system-level IsFailed.
            Assert.True(m_cSystem.IsFailed());
            Assert.Null(cStream);
        }

        [Fact]
        public void DeleteRemovesFileAndSucceedsAfterFailure()
        {
            string sPath = Path.Combine(m_sFolder, "slot1.sav");
            File.WriteAllText(sPath, "x");
            // This load fails on purpose, so the check below shows that a later Delete clears the
            // failure.
            m_cSystem.Strage.Load(Path.Combine(m_sFolder, "missing.sav"));

            m_cSystem.Strage.Delete(sPath);
            Assert.False(File.Exists(sPath));
            Assert.False(m_cSystem.IsFailed());

            // The file is already gone, so this second Delete fails.
            m_cSystem.Strage.Delete(sPath);
            Assert.True(m_cSystem.Strage.IsFailed());
        }
    }

    public class clsUnsafeMemoryTests : clsLayerTest
    {
        [Fact]
        public void CreateGivesDistinctIdsAndDeleteDropsTheBuffer()
        {
            stcHandle sFirst = m_cSystem.UnsafeMemory.CreateBuffer(4);
            stcHandle sSecond = m_cSystem.UnsafeMemory.CreateBuffer(4);
            Assert.NotEqual(sFirst.ID, sSecond.ID);

            uint u32Id = sFirst.ID;
            m_cSystem.UnsafeMemory.DeleteBuffer(ref sFirst);
            clsStream cStream;
            // The handle is rebuilt from its raw ID, because DeleteBuffer marks sFirst itself
            // invalid through ref.
            m_cSystem.UnsafeMemory.GetBuffer(new stcHandle(u32Id), out cStream);
            Assert.True(sFirst.IsInvalid());
            Assert.Null(cStream);
        }

        [Fact]
        public void SizeOfZeroGivesInvalidHandleAndFailsUntilNextSuccess()
        {
            Assert.True(m_cSystem.UnsafeMemory.CreateBuffer(0).IsInvalid());
            Assert.True(m_cSystem.IsFailed());
            // Any successful call clears the failure left by the size of zero.
            m_cSystem.UnsafeMemory.CreateBuffer(1);
            Assert.False(m_cSystem.IsFailed());
        }
    }

    public class clsStreamTests : clsLayerTest
    {
        [Fact]
        public void NothingIsWrittenOrReadPastTheEnd()
        {
            clsStream cStream = CreateStream(16);
            long s64Value = 5;
            stcSaveData sData = new stcSaveData();
            List<long> lstValue = new List<long> { 1, 2 };
            // Writes are all or nothing: after 8 bytes of the 16 are used, the 16-byte struct and
            // the two-long list do not fit, so each returns 0.
            Assert.Equal(8, cStream.Write(ref s64Value));
            Assert.Equal(0, cStream.Write(ref sData));
            Assert.Equal(0, cStream.WriteList(ref lstValue));

            List<long> lstRead = new List<long>();
            // The failed writes did not move the offset from 8, so reading two longs would need 16
            // bytes; the list stays empty, and one long still reads.
            Assert.Equal(0, cStream.ReadList(ref lstRead, 2));
            Assert.Empty(lstRead);
            Assert.Equal(8, cStream.Read(ref s64Value));
        }

        [Fact]
        public void NextFalseLeavesTheOffset()
        {
            clsStream cStream = CreateStream(4);
            int s32First = 1, s32Second = 2, s32Read = 0;
            // With next set to false the offset stays at 0, so the second write overwrites the
            // first.
            cStream.Write(ref s32First, false);
            cStream.Write(ref s32Second);
            cStream.SetOffset(0);
            cStream.Read(ref s32Read);
            Assert.Equal(2, s32Read);
        }

        [Fact]
        public void SetOffsetIsAbsolute()
        {
            clsStream cStream = CreateStream(16);
            long s64Value = 1;
            int s32Value = 42, s32Read = 0;
            cStream.Write(ref s64Value);
            // Offset 12 plus a 4-byte write ends exactly at 16, while 17 lies past the buffer and
            // is rejected.
            Assert.True(cStream.SetOffset(12));
            Assert.Equal(4, cStream.Write(ref s32Value));
            Assert.False(cStream.SetOffset(17));

            cStream.SetOffset(12);
            cStream.Read(ref s32Read);
            Assert.Equal(42, s32Read);
        }

        [Fact]
        public void ReadTextOfLengthFromOffsetAndOfWholeBuffer()
        {
            clsStream cStream = CreateStream(10);
            byte[] aryText = Encoding.UTF8.GetBytes("HelloWorld");
            cStream.WriteArray(ref aryText);
            cStream.SetOffset(0);
            string sText = null;
            // A read of a given length starts at the offset and advances it, so the two calls give
            // Hello, then World.
            cStream.ReadText(ref sText, 5);
            Assert.Equal("Hello", sText);
            cStream.ReadText(ref sText, 5);
            Assert.Equal("World", sText);
            // With no length, the whole buffer is read even though the offset is at its end.
            cStream.ReadText(ref sText);
            Assert.Equal("HelloWorld", sText);
        }
    }

    public class clsServiceTests : clsLayerTest
    {
        [Fact]
        public void UnlockKeepsOthersLocked()
        {
            m_cSystem.Achievement.Unlock(1);
            // Unlocking the same ID twice is harmless.
            m_cSystem.Achievement.Unlock(1);
            Assert.True(m_cSystem.Achievement.IsUnlock(1));
            Assert.False(m_cSystem.Achievement.IsUnlock(2));
        }

        [Fact]
        public void SessionStartsOnceUntilEnd()
        {
            clsNetworkDll cNetwork = clsPlatformSystem.Network;
            Assert.True(cNetwork.RequestStart());
            // A second start while the session is active returns false.
            Assert.False(cNetwork.RequestStart());
            Assert.True(cNetwork.IsActive());
            cNetwork.RequestEnd();
            Assert.False(cNetwork.IsActive());
        }

        [Fact]
        public void ContainsKeyNullableIsFalseForNullKey()
        {
            Dictionary<string, int> dicValue = new Dictionary<string, int> { { "a", 1 } };
            // Dictionary's own ContainsKey throws on a null key, while this extension answers
            // false.
            Assert.False(dicValue.ContainsKeyNullable(null));
            Assert.True(dicValue.ContainsKeyNullable("a"));
        }
    }
}
