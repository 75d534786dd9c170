/*
 * Declares the layouts and constants that the Windows multimedia (winmm) wave-output API expects.
 * MMTIME is a union with explicit offsets: wType at offset 0 selects which field overlaid from
 * offset 4 holds the position.
 */
using System;
using System.Runtime.InteropServices;

namespace RALDETO.SoundLogic
{
    #region 各構造体・定数セット

    /// <summary>
    /// MMTIME構造体
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct MMTIME
    {
        /// <summary>
        /// wType holds one TimeType value, naming which of the overlapping fields below is valid.
        /// </summary>
        [FieldOffset(0)]
        public UInt32 wType;
        [FieldOffset(4)]
        public UInt32 ms;
        [FieldOffset(4)]
        public UInt32 sample;
        [FieldOffset(4)]
        public UInt32 cb;
        [FieldOffset(4)]
        public UInt32 ticks;
        /// <summary>
        /// The SMPTE bytes fill offsets 4 to 11 and overlap ms and the other 32-bit fields, so read
        /// them only when wType is TIME_SMPTE.
        /// </summary>
        [FieldOffset(4)]
        public byte hour;
        [FieldOffset(5)]
        public byte min;
        [FieldOffset(6)]
        public byte sec;
        [FieldOffset(7)]
        public byte frame;
        [FieldOffset(8)]
        public byte fps;
        [FieldOffset(9)]
        public byte dummy;
        [FieldOffset(10)]
        public byte pad0;
        [FieldOffset(11)]
        public byte pad1;
        [FieldOffset(4)]
        public UInt32 midiSongPtrPos;
    }

    /// <summary>
    /// MMTIME構造体 wTypeの定数
    /// </summary>
    public enum TimeType:int
    {
        TIME_MS = 0x0001,
        TIME_SAMPLES = 0x0002,
        TIME_BYTES = 0x0004,
        TIME_SMPTE = 0x0008,
        TIME_MIDI = 0x0010,
        TIME_TICKS = 0x0020
    }

    /// <summary>
    /// WAVEHDR構造体
    /// </summary>
    public struct WAVEHDR
    {
        /// <summary>
        /// Field order and types follow the native WAVEHDR in sequential layout; the IntPtr fields
        /// make the struct size follow process bitness.
        /// </summary>
        public IntPtr lpData;
        public UInt32 dwBufferLength;
        public UInt32 dwBytesRecorded;
        public IntPtr dwUser;
        public UInt32 dwFlags;
        public UInt32 dwLoops;
        public IntPtr lpNext;
        public IntPtr reserved;
    }

    /// <summary>
    /// waveOutOpenのdwFlags用のwinmm.dll定数
    /// </summary>
    public enum WaveOutOpenFlags:int
    {
        CALLBACK_NULL = 0x00000,
        CALLBACK_WINDOW = 0x10000,
        CALLBACK_TASK = 0x20000,
        CALLBACK_FUNCTION = 0x30000,
        CALLBACK_EVENT = 0x50000
    }
    #endregion


}
