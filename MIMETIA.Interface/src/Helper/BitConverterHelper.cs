/*
 * Converts between an int and four bytes in little-endian order, least significant byte first.
 * ToInt32 reads back exactly the layout that GetBytes writes, so the two calls round-trip a value.
 */
namespace MIMETIA.Interface.Helper
{
    /// <summary>
    /// MODBUS Helper类
    /// </summary>
    public class BitConverterHelper
    {
        /// <summary>
        /// 按MODBUS要求转换int为4字节length的byte[]
        /// </summary> 
        public static byte[] GetBytes(int value)
        {
            // Each shift and mask picks one byte. For example, 0x12345678 becomes { 0x78, 0x56,
            // 0x34, 0x12 }, and -1 becomes four 0xFF bytes.
            byte[] Bytes = new byte[4];
            Bytes[3] = (byte)((value >> 24) & 0xFF);
            Bytes[2] = (byte)((value >> 16) & 0xFF);
            Bytes[1] = (byte)((value >> 8) & 0xFF);
            Bytes[0] = (byte)(value & 0xFF);
            return Bytes;
        }

        /// <summary>
        /// 按MODBUS要求转换byte[]为int
        /// </summary>
        /// <param name="Bytes">源byte[]</param>
        /// <returns>int</returns>
        public static int ToInt32(byte[] Bytes, int offset = 0)
        {
            // Needs four bytes starting at offset, or indexing throws. Example: { 0x78, 0x56,
            // 0x34, 0x12 } gives 0x12345678, and a top byte of 0xFF yields a negative result.
            int intValue = (Bytes[offset]) & 0x00FF |
                            ((Bytes[offset + 1] << 8) & 0xFF00) |
                            ((Bytes[offset + 2] << 16) & 0xFF0000) |
                            ((Bytes[offset + 3] << 24) & unchecked((int)0xFF000000));
            return intValue;
        }
    }
}
