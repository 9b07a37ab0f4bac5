namespace UserAuthority.Common
{
    /// <summary>
    /// 权限库的设置及当前登录用户 (程序启动时由主程序设置语言及指纹选项)
    /// </summary>
    public class Mtd
    {
        /// <summary>
        /// 菜单语言, 如 zh-CN, en-US
        /// </summary>
        public static string Language { get; set; } = "zh-CN";
        public static bool IsUseFinger { get; set; }
        public static bool IsFingerLogin { get; set; }

        #region 当前用户 (未登录时为 DEFAULT 群组)
        public static string UserName { get; set; } = "";
        public static string UserNickName { get; set; } = "";
        public static string UserGroupNo { get; set; } = DefaultGroupNo;
        #endregion

        /// <summary>
        /// 未登录时使用的群组
        /// </summary>
        public const string DefaultGroupNo = "DEFAULT";
    }
}
