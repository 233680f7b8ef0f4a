/*
 * Defines the handle, buffer and stream types that the registry and storage share. stcHandle wraps
 * a 32-bit ID with one reserved invalid value. stcBuffer owns a byte array pinned by a GCHandle,
 * so its fixed address can be used with Marshal. clsStream keeps an offset into one buffer and
 * copies marshalled structs, lists, arrays and UTF-8 text in and out. Each read and write checks
 * that the whole span fits before touching memory, returns the number of bytes moved or 0, and
 * advances the offset only when bNext is true.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace nspPlatform
{
    //非管理メモリ
    //Unsafe Memory
    namespace nspUnsafeMemory
    {
        //Unsafe Memory Unique Handle.
        public struct stcHandle
        {
            /// <summary>
            /// Reserved ID that IsInvalid compares against.
            /// </summary>
            private unsafe static UInt32 m_u32InvalidID = 0xFFFFFFFF;
            /// <summary>
            /// None is built from the reserved ID, whereas default(stcHandle) has ID 0, a key the
            /// registry hands out, so handle fields should start from None.
            /// </summary>
            private unsafe static stcHandle m_sNone = new stcHandle(m_u32InvalidID);
            private UInt32 u32HandleId;
            public unsafe stcHandle(UInt32 u32Id)
            {
                this.u32HandleId = u32Id;
            }
            public static UInt32 InvalidID
            {
                get
                {
                    unsafe { return m_u32InvalidID; }
                }
            }
            public static stcHandle None
            {
                get
                {
                    unsafe { return m_sNone; }
                }
            }

            public UInt32 ID
            {
                get
                {
                    unsafe { return u32HandleId; }
                }
            }
            public bool IsInvalid()
            {
                unsafe { return ID == m_u32InvalidID; }
            }
        }

        //Unsafe Memory Stream Buffer.
        public struct stcBuffer
        {
            private byte[] byBuffer;
            private GCHandle hGC;
            private System.IntPtr pBuffer;
            private int s32BufferSize;
            /// <summary>
            /// Wraps an existing pointer with no array and no pin, so ByteArray is null.
            /// </summary>
            public stcBuffer(IntPtr pPointer, int s32Size)
            {
                s32BufferSize = s32Size;
                pBuffer = pPointer;
                byBuffer = null;
                hGC = new GCHandle();
            }

            public stcBuffer(int s32Size)
            {
                s32BufferSize = s32Size;
                byBuffer = new byte[s32Size];
                // Pinning stops the garbage collector moving the array, so Pointer stays the
                // array's address until Reset frees the handle.
                hGC = GCHandle.Alloc(byBuffer, GCHandleType.Pinned);
                pBuffer = hGC.AddrOfPinnedObject();
            }

            public byte[] ByteArray
            {
                get
                {
                    return byBuffer;
                }
            }
            public System.IntPtr Pointer
            {
                get
                {
                    return pBuffer;
                }
            }
            public int Size
            {
                get
                {
                    return s32BufferSize;
                }
            }
            public void Reset()
            {
                // Only the pin, array and size are dropped; pBuffer keeps its old value, so
                // Pointer must not be used after Reset.
                hGC.Free();
                byBuffer = null;
                s32BufferSize = 0;
            }
        }

        //Unsafe Memory Access Stream.
        public class clsStream
        {

            //Field.
            int m_s32Offset;
            /// <summary>
            /// A copy of the struct that shares the array and pointer with the registry entry, so
            /// writes through the stream land in the registered buffer.
            /// </summary>
            stcBuffer m_sBuffer;

            //Constructor.
            public clsStream(stcBuffer sBuffer)
            {
                m_s32Offset = 0;
                m_sBuffer = sBuffer;
            }

            public stcBuffer UnsafeBuffer
            {
                get
                {
                    return m_sBuffer;
                }
            }

            //Method.
            //Set Memory Offset.
            public bool SetOffset(int s32Offset)
            {
                // The end position itself is allowed, so a 16-byte buffer accepts offsets 0 to 16.
                if (s32Offset < 0 || s32Offset > m_sBuffer.Size) return false;
                m_s32Offset = s32Offset;
                return true;
            }

            //Write Memory.
            public int Write<TStruct>(ref TStruct ts, bool bNext = true)
            {
                int s32WriteOffset = 0;
                int s32StructSize = Marshal.SizeOf(typeof(TStruct));
                // Writes nothing and returns 0 when the struct would run past the end: with Size
                // 16, offset 12 and an 8-byte struct, 20 exceeds 16.
                if (m_s32Offset + s32StructSize <= m_sBuffer.Size)
                {
                    IntPtr pWritePointer = new IntPtr((long)(m_sBuffer.Pointer) + m_s32Offset);
                    // SizeOf and StructureToPtr need a marshalable type; passing false means
                    // nothing already at the address is freed first.
                    Marshal.StructureToPtr(ts, pWritePointer, false);
                    s32WriteOffset += s32StructSize;
                    // With bNext false the offset stays put, so the next call reuses the same
                    // position.
                    m_s32Offset += (bNext == true) ? s32WriteOffset : 0;
                }
                return s32WriteOffset;
            }

            //Write Memory.
            public int WriteList<TStruct>(ref List<TStruct> lst, bool bNext = true)
            {
                int s32WriteOffset = 0;
                int s32StructSize = Marshal.SizeOf(typeof(TStruct));
                // All or nothing: three 4-byte items at offset 4 in a 16-byte buffer fit exactly
                // (4 + 12 = 16), but a fourth item would reject the whole list.
                if (m_s32Offset + s32StructSize * lst.Count <= m_sBuffer.Size)
                {
                    foreach (var item in lst)
                    {
                        IntPtr pWritePointer = new IntPtr((long)(m_sBuffer.Pointer) + m_s32Offset + s32WriteOffset);
                        Marshal.StructureToPtr(item, pWritePointer, false);
                        s32WriteOffset += s32StructSize;
                    }
                    m_s32Offset += (bNext == true) ? s32WriteOffset : 0;
                }
                return s32WriteOffset;
            }

            //Write Memory.
            public int WriteArray<TStruct>(ref TStruct[] array, bool bNext = true)
            {
                int s32WriteOffset = 0;
                int s32StructSize = Marshal.SizeOf(typeof(TStruct));
                // Same whole-span check as WriteList, applied to the array's length.
                if (m_s32Offset + s32StructSize * array.Length <= m_sBuffer.Size)
                {
                    foreach (var item in array)
                    {
                        IntPtr pWritePointer = new IntPtr((long)(m_sBuffer.Pointer) + m_s32Offset + s32WriteOffset);
                        Marshal.StructureToPtr(item, pWritePointer, false);
                        s32WriteOffset += s32StructSize;
                    }
                    m_s32Offset += (bNext == true) ? s32WriteOffset : 0;
                }
                return s32WriteOffset;
            }

            //Read Memory.
            public int Read<TStruct>(ref TStruct ts, bool bNext = true)
            {
                int s32ReadOffset = 0;
                int s32StructSize = Marshal.SizeOf(typeof(TStruct));
                if (m_s32Offset + s32StructSize <= m_sBuffer.Size)
                {
                    IntPtr pReadPointer = new IntPtr((long)(m_sBuffer.Pointer) + m_s32Offset);
                    ts = (TStruct)(Marshal.PtrToStructure(pReadPointer, typeof(TStruct)));
                    s32ReadOffset += s32StructSize;
                    m_s32Offset += (bNext == true) ? s32ReadOffset : 0;
                }
                return s32ReadOffset;
            }

            public int ReadList<TStruct>(ref List<TStruct> lst, int s32Count, bool bNext = true)
            {
                int s32ReadOffset = 0;
                int s32StructSize = Marshal.SizeOf(typeof(TStruct));
                // Reads nothing unless all s32Count items fit, and appends to lst without clearing
                // it.
                if (m_s32Offset + s32StructSize * s32Count <= m_sBuffer.Size)
                {
                    for (int i = 0; i < s32Count; i++)
                    {
                        IntPtr pReadPointer = new IntPtr((long)(m_sBuffer.Pointer) + m_s32Offset + s32ReadOffset);
                        TStruct tStruct = (TStruct)(Marshal.PtrToStructure(pReadPointer, typeof(TStruct)));
                        lst.Add(tStruct);
                        s32ReadOffset += s32StructSize;
                    }
                    m_s32Offset += (bNext == true) ? s32ReadOffset : 0;
                }
                return s32ReadOffset;
            }

            public int ReadArray<TStruct>(ref TStruct[] array, int s32Count, bool bNext = true)
            {
                int s32ReadOffset = 0;
                int s32StructSize = Marshal.SizeOf(typeof(TStruct));
                // array must already hold at least s32Count elements; it is filled from index 0.
                if (m_s32Offset + s32StructSize * s32Count <= m_sBuffer.Size)
                {
                    for (int i = 0; i < s32Count; i++)
                    {
                        IntPtr pReadPointer = new IntPtr((long)(m_sBuffer.Pointer) + m_s32Offset + s32ReadOffset);
                        array[i] = (TStruct)(Marshal.PtrToStructure(pReadPointer, typeof(TStruct)));
                        s32ReadOffset += s32StructSize;
                    }
                    m_s32Offset += (bNext == true) ? s32ReadOffset : 0;
                }
                return s32ReadOffset;
            }

            public int ReadText(ref string rsText, int s32Length, bool bNext = true)
            {
                int s32ReadOffset = 0;
                if (m_s32Offset + s32Length <= m_sBuffer.Size)
                {
                    // A zero-size buffer yields an empty string, returns 0 and leaves the offset
                    // alone.
                    if(m_sBuffer.Size == 0)
                    {
                        rsText = string.Empty;
                    }
                    else
                    {
                        // Reads s32Length bytes from the current offset.
                        byte[] aryByte = new byte[s32Length];
                        Marshal.Copy(new IntPtr((long)(m_sBuffer.Pointer) + m_s32Offset), aryByte, 0, s32Length);
                        // Zero bytes in the span decode as NUL characters rather than ending the
                        // string.
                        rsText = System.Text.Encoding.UTF8.GetString(aryByte);

                        s32ReadOffset += s32Length;
                        m_s32Offset += (bNext == true) ? s32ReadOffset : 0;
                    }
                }
                return s32ReadOffset;
            }

            public int ReadText(ref string rsText)
            {
                // Reads the whole buffer from offset 0 with bNext false, and puts the stream offset
                // back where it was.
                int s32Offset = m_s32Offset;
                m_s32Offset = 0;
                // Passing the full Size means unused bytes at the end of the buffer are decoded
                // too.
                int s32ReadOffset = ReadText(ref rsText, m_sBuffer.Size, false);
                m_s32Offset = s32Offset;
                return s32ReadOffset;
            }
        }

    }
}
