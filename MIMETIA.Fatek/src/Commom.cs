using System;

namespace MIMETIA.Fatek
{
    /// <summary>
    /// FCODE 编码
    /// </summary>
    internal enum FCodeEnum
    {
        /// <summary>
        /// 默认 空
        /// </summary>
        Default = 0,
        /// <summary>
        /// Read Bit Register
        /// </summary>
        ReadBitRegsiter = 68,
        /// <summary>
        /// Write Bit Register
        /// </summary>
        WriteBitRegsiter = 69,
        /// <summary>
        /// Look Back
        /// </summary>
        LookBack = 78
    }
    /// <summary>
    /// 软元件操作
    /// </summary>
    internal enum SoftElementEnum
    {
        /// <summary>
        /// 空
        /// </summary>
        Empty = 0,
        /// <summary>
        /// X
        /// </summary>
        X = 10,
        /// <summary>
        /// Y
        /// </summary>
        Y = 11,
        /// <summary>
        /// M
        /// </summary>
        M = 12,
        /// <summary>
        /// S
        /// </summary>
        S = 13,
        /// <summary>
        /// T 
        /// </summary>
        T = 14,
        /// <summary>
        /// C
        /// </summary>
        C = 15,

        /// <summary>
        /// Word Of X
        /// </summary>
        WX = 20,
        /// <summary>
        /// Word Of Y
        /// </summary>
        WY = 21,
        /// <summary>
        /// Word Of M
        /// </summary>
        WM = 22,
        /// <summary>
        /// Word Of S
        /// </summary>
        WS = 23,
        /// <summary>
        /// Word Of T
        /// </summary>
        WT = 24,
        /// <summary>
        /// Word Of C
        /// </summary>
        WC = 25,

        /// <summary>
        /// Read Temporary Register Of T
        /// </summary>
        RT = 26,
        /// <summary>
        /// Read Temporary Register Of C
        /// </summary>
        RC = 27,

        /// <summary>
        /// Data Register
        /// </summary>
        D = 28,
        /// <summary>
        /// Index Register
        /// </summary>
        R = 29,
        /// <summary>
        /// File Data Register
        /// </summary>
        F = 30
    }
}
