/*
 * Shows a grid of alarm entries bound through the AlarmList dependency property, and opens a
 * compiled help file at a topic chosen from the selected alarm. The help button reads the selected
 * entry's NO and finds matching codes in the shared multi-language word bank table, loading that
 * table from XML on first use. It then builds the topic name from those codes. When the grid
 * loads, its third column is hidden unless Common.Mtd.ISOpenCHM is true.
 */
using AutoScale.BLL;
using AutoScale.Business;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using Common;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AutoScale.UserControls
{
    /// <summary>
    /// Interaction logic for ucMachineAlarm.xaml
    /// </summary>
    public partial class ucMachineAlarm : UserControl
    {
        public ucMachineAlarm()
        {
            InitializeComponent();
        }

        #region Public Properties
        /// <summary>
        /// 註冊報警信息列表。
        /// </summary>
        public static readonly DependencyProperty ListAlarmInfo =
            DependencyProperty.Register("AlarmList", typeof(ObservableCollection<ErrorListNotify>), typeof(ucMachineAlarm));

        /// <summary>
        /// 報警信息列表屬性。
        /// </summary>
        public ObservableCollection<ErrorListNotify> AlarmList
        {
            get { return (ObservableCollection<ErrorListNotify>)GetValue(ListAlarmInfo); }
            set { SetValue(ListAlarmInfo, value); }
        }
        #endregion

        #region Private Events

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure in this handler is caught below and its message shown, such as no
                // selected row, an NO shorter than two characters or no matching word codes.
                ErrorListNotify ItemSource = (ErrorListNotify)dgAlarmList.SelectedItem;
                string CHMNO = ItemSource.NO;
                string chmNO = CHMNO.Substring(0, 2);

                //从词库中获取对应的内容
                DataTable _dtWorBank = Common.Mtd.dtMultiLanguageWordBank;
                // The word bank is read into the shared Common.Mtd table only when that table is
                // null, so later clicks reuse it.
                if (_dtWorBank == null)
                {
                    UserAuthority.DAL.D_WordBank_XML _dalWordBank = new UserAuthority.DAL.D_WordBank_XML();
                    _dalWordBank._ReadXmlToDtMultiWordBank(Common.Mtd.filePathWordBank,ref Common.Mtd.dtMultiLanguageWordBank);
                    _dtWorBank = Common.Mtd.dtMultiLanguageWordBank;
                }
                DataRow[] vResult = _dtWorBank.Select("WordCode like '" + chmNO + "%'");
                // Collects the distinct word codes that start with the two-character prefix,
                // sorted, leaving out the prefix followed by "000". For example, NO "AB12" with
                // codes AB000, AB003 and AB001 gives AB001 then AB003, so the topic becomes
                // "AB001-AB003.htm".
                var TitleList = (from p in vResult.AsEnumerable()
                                 where p.Field<string>("WordCode") != chmNO + "000"//过滤不属于chm中的内容
                                 orderby p.Field<string>("WordCode")
                                 group p by new
                                 {
                                     WordCode = p.Field<string>("WordCode"),
                                 } into m
                                 select m.Key.WordCode).ToList();
                string firstTitle = TitleList.FirstOrDefault().ToString();
                string LastTitle = TitleList.LastOrDefault().ToString();

                //跳到对应CHM文件及内容
                if (chmNO == "AG")
                {
                    chmNO = CHMNO + ".htm";
                }
                else
                {
                    chmNO = firstTitle + "-" + LastTitle + ".htm";
                }

                string chmPath = System.AppDomain.CurrentDomain.BaseDirectory + @"\CHM\aws_zh_CN.chm";
                System.Windows.Forms.Help.ShowHelp(null, chmPath, System.Windows.Forms.HelpNavigator.Topic, chmNO);
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void dgAlarmList_Loaded(object sender, RoutedEventArgs e)
        {
            if (Common.Mtd.ISOpenCHM == false)
            {
                dgAlarmList.Columns[2].Visibility = Visibility.Collapsed;
            }
        }

        #endregion

    }
}
