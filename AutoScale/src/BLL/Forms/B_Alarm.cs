using AutoScale.Model;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 报警记录
    /// </summary>
    public class B_Alarm
    {
        /// <summary>
        /// 记录报警, 写入成功为 true
        /// </summary>
        public bool AddAlarm(AlarmModel model)
        {
            return B_MainForm.InsertAlarm(model) > 0;
        }
    }
}
