namespace AutoScale.Forms
{
    /// <summary>
    /// 班次 (菜单 M052): 词库中 WordType 为 Shifts 的词条, 画面及检查同 frm_Groups
    /// </summary>
    public class frm_Shifts : frm_Groups
    {
        public frm_Shifts()
        {
            WordType = "Shifts";
            this.Name = "frm_Shifts";
            this.Text = "班次";
        }
    }
}
