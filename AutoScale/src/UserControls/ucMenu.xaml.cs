/*
 * Drives the application's main menu. Each click handler opens a modal form, and several pass a
 * callback so that, when the form reports a change, the control raises AfterMenuClick with a fixed
 * code for the host to react to. The host must call MenuLoad. It first writes a required level
 * from the database into every first- and second-level item's Tag, then enables each item whose
 * level is no higher than the current user's, and finally hides items according to the
 * fool-proofing setting and the terminal's function and machine type. Login and logout rerun the
 * enabling pass against the updated level in Common.Mtd. Choosing a language stores it, ticks the
 * matching item, merges the matching resource dictionary and raises ChangeLang.
 */
using AutoScale.BLL;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using AutoScale.Forms.Classes;
using AutoScale.Business.Common;
using Common;
using AutoScale.Forms;
using SystemClass = AutoScale.Business.Common.SystemClass;

namespace AutoScale.UserControls
{
    /// <summary>
    /// ucMenu.xaml 的交互逻辑
    /// </summary>
    public partial class ucMenu : UserControl
    {
        /// <summary>
        /// 增加点击菜单通知事件
        /// </summary>
        public event ParamEventArgs AfterMenuClick;
        /// <summary>
        /// Both events use this signature; the string carries a menu code such as "UserLogin",
        /// "BucketStock" or "SystemConfig", or an empty string for ChangeLang.
        /// </summary>
        public delegate void ParamEventArgs(string MenuCode);
        /// <summary>
        /// Raised only from the language handler, always with an empty string, after the new
        /// resource dictionary has been merged.
        /// </summary>
        public event ParamEventArgs ChangeLang;
        public ucMenu()
        {
            InitializeComponent();
        }

        private void mMaterialAndBucket_Click(object sender, RoutedEventArgs e)
        {
            var frm = new Forms.frm_MaterialAndBucket();
            // The callback runs whenever the form raises ModifyBucketConfig while the modal dialog
            // is still open, so the host hears of the change before ShowDialog returns.
            frm.ModifyBucketConfig += () => { if (AfterMenuClick != null) AfterMenuClick("MaterialAndBucket"); };
            frm.ShowDialog();

        }
        private void mMaterial_Click(object sender, RoutedEventArgs e)
        {
            frm_Material frm = new frm_Material();
            frm.ShowDialog();
        }
        private void mFormula_Click(object sender, RoutedEventArgs e)
        {
            frm_Formula frm = new frm_Formula();
            frm.ShowDialog();
        }
        private void mLogin_Click(object sender, RoutedEventArgs e)
        {
            frm_UserLogin frm = new frm_UserLogin();
            // Rights are rebound inside the callback rather than after ShowDialog, so the menu
            // reflects the new Common.Mtd.UserLevel as soon as the login form raises AfterLogin,
            // and only then is the host told with "UserLogin".
            frm.AfterLogin += () =>
            {
                bindUserRights();
                if (AfterMenuClick != null) AfterMenuClick("UserLogin");
            };
            frm.ShowDialog();

        }

        private void mLogout_Click(object sender, RoutedEventArgs e)
        {
            // Level 0 is the lowest, so after logout only items whose required level is 0 stay
            // enabled, including any item with no row in the menu-level table. Unlike login, no
            // AfterMenuClick is raised.
            Common.Mtd.UserLevel = 0;
            Common.Mtd.UserName = string.Empty;
            bindUserRights();
        }
        private void mExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Close();
        }
        private void mBarcode_Click(object sender, RoutedEventArgs e)
        {
            frm_MaterialBarcode frm = new frm_MaterialBarcode();
            frm.ShowDialog();
        }
        private void mBucketStock_Click(object sender, RoutedEventArgs e)
        {
            var frm = new Forms.frm_BucketStockAdjust();
            // This form and the stock-add form both report with the same "BucketStock" code, so
            // the host cannot tell an adjustment from an addition.
            frm.FinishStockAdjust += () =>
            {
                if (AfterMenuClick != null) AfterMenuClick("BucketStock");
            };
            frm.ShowDialog();
        }

        private void mBucketStockAdd_Click(object sender, RoutedEventArgs e)
        {
            var frm = new Forms.frm_TankStorageAdd();
            frm.FinishStockAdd += () =>
            {
                if (AfterMenuClick != null) AfterMenuClick("BucketStock");
            };
            frm.ShowDialog();
        }

        private void mWorkOrder_Click(object sender, RoutedEventArgs e)
        {
            frm_WorkOrder frm = new frm_WorkOrder();
            frm.ShowDialog();
        }
        private void mFinishWorkOrder_Click(object sender, RoutedEventArgs e)
        {
            frm_FinishWorkOrder frm = new frm_FinishWorkOrder();
            frm.ShowDialog();
        }
        private void mBatchWeighingReport_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_BatchReport frm = new frm_Rpt_BatchReport();
            frm.ShowDialog();
        }
        private void mWeighingRecord_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_WeighingRecord frm = new frm_Rpt_WeighingRecord();
            frm.ShowDialog();
        }
        private void mErrorRecord_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_ErrorLog frm = new frm_Rpt_ErrorLog();
            frm.ShowDialog();
        }
        private void mBucketStockAdjustRecord_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_BucketStockAdjust frm = new frm_Rpt_BucketStockAdjust();
            frm.ShowDialog();
        }
        private void mWeighingBarcode_Click(object sender, RoutedEventArgs e)
        {
            frm_WeighingBarcode frm = new frm_WeighingBarcode();
            frm.ShowDialog();
        }
        private void mInventory_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_WorkOrderCostAnalysis frm = new frm_Rpt_WorkOrderCostAnalysis();
            frm.ShowDialog();
        }
        private void mScanRecord_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_BucketStockInRecord frm = new frm_Rpt_BucketStockInRecord();
            frm.ShowDialog();
        }
        private void mWeighingParaConf_Click(object sender, RoutedEventArgs e)
        {
            // CommType picks how parameters are edited: 0 opens the local configuration dialog, 1
            // hands the request to the host as "SystemConfig", and any other value does nothing.
            if (Common.Mtd.CommType == 0)
            {
                frm_SystemConfig frm = new frm_SystemConfig();
                frm.ShowDialog();
            }
            else if (Common.Mtd.CommType == 1)
            {
                if (AfterMenuClick != null) AfterMenuClick("SystemConfig");
            }

        }
        private void mFactoryParaConf_Click(object sender, RoutedEventArgs e)
        {
            var frm = new Forms.frm_FactoryConfig();
            frm.ModifyFactoryConfig += () =>
             {
                 if (AfterMenuClick != null) AfterMenuClick("FactoryParaConf");
             };
            frm.ShowDialog();
        }
        private void mPassword_Click(object sender, RoutedEventArgs e)
        {
            frm_ChangePassword frm = new frm_ChangePassword();
            frm.ShowDialog();
        }
        private void mLangCN_Click(object sender, RoutedEventArgs e)
        {

            // The clicked item's Tag is the language code, so one handler can serve every item in
            // mLanguage; a Tag value X loads Resources/Resources.X.xaml.
            Common.Mtd.Language = ((MenuItem)sender).Tag.ToString();
            // Each item is ticked only if its Tag equals the stored language, which leaves exactly
            // one item checked when the Tags are distinct.
            foreach (MenuItem item in mLanguage.Items)
            {
                item.IsChecked = false;
                item.IsChecked = item.Tag.ToString() == Common.Mtd.Language;
            }
            string tmpLanguage = string.Format("Resources/Resources.{0}.xaml", Common.Mtd.Language);
            // The dictionary is appended rather than replacing earlier ones; WPF resolves a key
            // from the last merged dictionary that defines it, so the new language's strings
            // override those loaded before.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(tmpLanguage, UriKind.RelativeOrAbsolute) });
            if (ChangeLang != null) ChangeLang("");
        }

        #region "LoadUI"
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Ticks the item that matches the stored language at load time; every item in
            // mLanguage needs a non-null Tag for ToString to succeed.
            foreach (MenuItem item in mLanguage.Items)
            {
                item.IsChecked = item.Tag.ToString() == Common.Mtd.Language;
            }
            // Shows the assembly version followed, in brackets, by the last-write time of the
            // assembly file formatted as yyyyMMdd.
            AppVer.Text = string.Format("v:{0}[{1}]", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), System.IO.File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd"));
        }
        /// <summary>
        /// 菜单加载
        /// </summary>
        public void MenuLoad()
        {
            // Order matters: bindUserRights parses the Tags that bindMenuLevel has just written,
            // so reversing the calls would compare against whatever Tags were there before.
            bindMenuLevel();//菜单权限
            bindUserRights();//用户权限
            // FoolProofing shows exactly one of these two entries: barcode creation when it is on,
            // the stock-in plan when it is off.
            mBucketStockAdd.Visibility = SystemClass.SysteSetting.FoolProofing ? Visibility.Collapsed : Visibility.Visible;//创建入料计划
            mBarcode.Visibility = !SystemClass.SysteSetting.FoolProofing ? Visibility.Collapsed : Visibility.Visible;//创建物料条码
            //如果不是PC端,隐藏部分菜单
            if (Common.Mtd.FunctionType > 1)
            {
                mWeighingParaConf.Visibility = Visibility.Collapsed;//系统参数配置
                mFactoryParaConf.Visibility = Visibility.Collapsed;//工厂参数配置
                mErrorRecord.Visibility = Visibility.Collapsed;//称重异常记录
                mManualWeighingInquiry.Visibility = Visibility.Collapsed;
            }
            // Function type 3 on machine type 99 narrows the menu further. mErrorRecord and
            // mManualWeighingInquiry are already hidden by the check above because 3 > 1, and
            // mMaterial is forced visible.
            if (Common.Mtd.FunctionType == 3 && Common.Mtd.MachineType == 99)//工控
            {
                mMaterial.Visibility = Visibility.Visible;//物料配置
                mMaterialAndBucket.Visibility = Visibility.Collapsed;//配料罐配置
                MMaterial.Visibility = Visibility.Collapsed;//物料管理
                mScanRecord.Visibility = Visibility.Collapsed;//人工入料记录
                mWeighingBarcode.Visibility = Visibility.Collapsed;//生成称量条码
                mErrorRecord.Visibility = Visibility.Collapsed;//称重异常记录
                mBucketStockAdjustRecord.Visibility = Visibility.Collapsed;//物料库存调整记录
                mManualWeighingInquiry.Visibility = Visibility.Collapsed;//人工称量查询
            }
        }
        /// <summary>
        /// 给菜单赋权限
        /// </summary>
        private void bindUserRights()
        {
            try
            {
                // Each root item's Tag is compared as an integer with Common.Mtd.UserLevel. For
                // example, Tag "2" with UserLevel 1 disables the root and so blocks access to its
                // children, while a child tagged "1" is still marked enabled.
                foreach (MenuItem rootitem in mRoot.Items)//一级菜单
                {
                    // A root item with no Tag ends the whole pass, so any roots after it keep
                    // their previous enabled state.
                    if (rootitem.Tag == null) return;
                    rootitem.IsEnabled = int.Parse(rootitem.Tag.ToString()) <= Common.Mtd.UserLevel;//如果是一级菜单没有权限,子菜单无权限
                    foreach (var item in rootitem.Items)//二级菜单
                    {
                        // Separators and other non-MenuItem entries are skipped. Only direct
                        // children are checked, so third-level items keep their own state.
                        if (item.GetType() != typeof(MenuItem)) continue;
                        MenuItem u = (MenuItem)item;
                        u.IsEnabled = int.Parse(u.Tag.ToString()) <= Common.Mtd.UserLevel;
                    }
                }
            }
            catch (Exception ex)
            {
                // A Tag that does not parse as an integer ends up here, and the items after it
                // keep their previous state.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 给菜单赋LevelID-层级数据
        /// </summary>
        private void bindMenuLevel()
        {
            try
            {
                // Reads the whole level table once, then filters a view for each item instead of
                // querying per menu entry.
                B_MainForm bll = new B_MainForm();
                DataTable dt = bll.GetMenuLevel();
                DataView dv = new DataView(dt);//视图用于菜单过滤
                foreach (MenuItem rootitem in mRoot.Items)//一级菜单
                {
                    // Items are matched by their XAML Name against the MenuName column.
                    rootitem.Tag = GetMenuTag(dv, rootitem.Name);
                    foreach (var item in rootitem.Items)//二级菜单
                    {
                        if (item.GetType() != typeof(MenuItem)) continue;
                        MenuItem u = (MenuItem)item;
                        u.Tag = GetMenuTag(dv, u.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 通过视图筛选对应的Level
        /// </summary>
        /// <param name="dv">视图</param>
        /// <param name="MenuName">菜单Name</param>
        /// <returns></returns>
        private string GetMenuTag(DataView dv, string MenuName)
        {
            // The default "0" means an item with no matching row, or one whose filter fails, needs
            // only level 0 and is enabled for every user.
            string str = "0";
            try
            {
                dv.RowFilter = "MenuName='" + MenuName + "'";
                // If one name has several rows, the first row in the view wins.
                if (dv.Count > 0) str = dv[0]["LevelID"].ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return str;
        }

        #endregion

        #region 透传键盘事件

        /// <summary>
        /// win键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppVer_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Right-clicking the version text passes the left Windows key to KeyDown and then to
            // KeyUp, in that order.
            Forms.Classes.Class1.KeyboardSend.KeyDown(System.Windows.Forms.Keys.LWin);
            Forms.Classes.Class1.KeyboardSend.KeyUp(System.Windows.Forms.Keys.LWin);
        }
        #endregion

        //原料消耗
        private void mMaterialConsumption_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_MaterialConsumption frm = new frm_Rpt_MaterialConsumption();
            frm.ShowDialog();
        }

        private void mManualWeighingInquiry_Click(object sender, RoutedEventArgs e)
        {
            frm_Rpt_ManualWeighingInquiry frm = new frm_Rpt_ManualWeighingInquiry();
            frm.ShowDialog();
        }

        private void mDataBaseClean_Click(object sender, RoutedEventArgs e)
        {
            frm_DataBaseClean frmDBC = new frm_DataBaseClean();
            frmDBC.ShowDialog();
        }
        private void mInterfaceLog_Click(object sender, RoutedEventArgs e)
        {
            frm_MFG_InterfaceLog frm = new frm_MFG_InterfaceLog();
            frm.ShowDialog();
        }

        private void mPCDataBackRestore_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other forms opened here, this one receives the current language code as
            // its constructor argument.
            var frmPCDataBackRestore = new DataBackupRestore.PCDataBackRestore(Common.Mtd.Language);
            frmPCDataBackRestore.ShowDialog();
        }

        private void mFormulaGroup_Click(object sender, RoutedEventArgs e)
        {
            frm_FormulaGroup frmFormulaGroup = new frm_FormulaGroup();
            frmFormulaGroup.ShowDialog();
        }

        private void miAbnormalRepair_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
