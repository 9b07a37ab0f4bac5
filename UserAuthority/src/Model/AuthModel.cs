namespace UserAuthority.Model
{
    /// <summary>
    /// 菜单下的一项权限 (如 M037 的 Reset), 群组持有时才出现在 GetAuthByMenuNo 的结果中
    /// </summary>
    public class AuthModel
    {
        public string MenuNo { get; set; }
        public string AuthNo { get; set; }
        public string AuthName { get; set; }
    }
}
