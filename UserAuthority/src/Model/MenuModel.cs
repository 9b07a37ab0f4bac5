namespace UserAuthority.Model
{
    /// <summary>
    /// 一个菜单, MenuText 为当前语言的文字
    /// </summary>
    public class MenuModel
    {
        public string MenuNo { get; set; }
        public string ParentNo { get; set; }
        public int Sort { get; set; }
        public bool IsShow { get; set; }
        public string MenuText { get; set; }
        /// <summary>
        /// 当前群组可用
        /// </summary>
        public bool Enabled { get; set; }
    }
}
