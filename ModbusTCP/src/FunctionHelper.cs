namespace ModbusTCP
{
    public class FunctionHelper
    {
        private static FunctionHelper _instance = new FunctionHelper();

        public static FunctionHelper GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// 十六进制转十进制 (Common.Function); isSigned 时 4 位值按 16 位有符号数, 如 "FFFF" → -1
        /// </summary>
        public int Convert16To10(string value, bool isSigned)
        {
            int v = global::Common.Function.GetIns().Convert16To10(value);
            return isSigned && value.Trim().Length <= 4 ? (short)v : v;
        }
    }
}
