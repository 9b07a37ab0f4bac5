/*
 * Maps seventeen short names to distinct codes, each at most 0xC5, so every member fits in one
 * byte.
 */
namespace MIMETIA.Mitsubishi
{
    internal enum Soft_3E_Enum
    {
        /// <summary>
        /// Codes are not ascending in declaration order, so don't compare members as a range.
        /// </summary>
        X = 0x9C,
        Y = 0x9D,
        M = 0x90,
        L = 0x92,
        S = 0x98,
        B = 0xA0,
        F = 0x93,
        D = 0xA8,
        W = 0xB4,
        R = 0xAF,
        ZR = 0xB0,
        TS = 0xC1,
        TC = 0xC0,
        TN = 0xC2,
        CS = 0xC4,
        CC = 0xC3,
        CN = 0xC5,
    }
}
