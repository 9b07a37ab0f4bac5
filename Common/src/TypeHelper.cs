namespace Common
{
    /// <summary>
    /// 类型 [枚举] 类
    /// </summary>
    public class TypeHelper
    {
        private static TypeHelper _instance = new TypeHelper();

        public static TypeHelper GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// 枚举值的 Description, 没有时为枚举名
        /// </summary>
        public string GetDescription<T>(T en)
        {
            return MIMETIA.Interface.Helper.TypeHelper.GetDescription(en);
        }
    }
}
