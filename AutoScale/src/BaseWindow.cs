/*
 * A base window class that does three things for the windows derived from it. Its constructor runs
 * the encryption-dog check unless Mtd.FunctionType is 3 and Mtd.MachineType is 99.
 * OnMenuClickEvent maps a menu code to a modal dialog or an action. Results go back to derived
 * windows through virtual hooks that are empty here: OnMenuAfterMenuClick, OnChangeLanguage,
 * OnChangePrintSetting and ffrm_MachineVATParameters_SaveParams. OnMenuInitLoad shows or hides
 * particular menu items based on Mtd flags and the user group, and in AB mode it runs again after
 * every login or logout.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using AutoScale.Business.Common.SystemClass;
using AutoScaleEncryptDogMtd;
using Common;
using static AutoScale.Business.Common.SystemClass.RealTimeSoftDogValue;

namespace AutoScale
{
    /// <summary>
    /// 框架窗口类
    /// </summary>
    public class BaseWindow : Window
    {
        /// <summary>
        /// 框架窗口构造函数
        /// </summary>
        public BaseWindow()
        {
            // The check is skipped only when both conditions hold; for example, FunctionType 3
            // with MachineType 1 still runs it.
            if (!(Mtd.FunctionType == 3 && Mtd.MachineType == 99))
            {
                // EncryptDogMtd handlers read this flag: while it is true, a dog login failure
                // shows a box, logs, and ends the process, and a factory-test result shows a box
                // and then sets the flag back to false.
                RealTimeSoftDogNotify.isInitLoad = true;//初始化窗体时，加密狗认证过程状态不通知
                //加密狗检查api
                EncryptDogMtd encryptDogMtd = new EncryptDogMtd();
                // Each window construction creates its own EncryptDogMtd, and that constructor
                // subscribes its handlers to a new checker.
                encryptDogMtd.AppEncryptDogCheck();
            }
        }

        /// <summary>
        /// 菜单界面原子菜单单击事件
        /// </summary>
        /// <param name="MenuCode"></param>
        protected virtual void OnMenuAfterMenuClick(string MenuCode) { }

        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="LanguageCode"></param>
        protected virtual void OnChangeLanguage(string LanguageCode) { }

        /// <summary>
        /// 打开关闭打印条码
        /// </summary>
        /// <param name="IsPrint"></param>
        protected virtual void OnChangePrintSetting(bool IsPrint) { }

        /// <summary>
        /// 菜单单击事件
        /// </summary>
        /// <param name="pMenuNo"></param>
        /// <param name="pListAuth"></param>
        protected virtual void OnMenuClickEvent(string pMenuNo, List<UserAuthority.Model.AuthModel> pListAuth)
        {
            // The try covers the entire switch, so any exception thrown while creating or showing
            // a dialog, or during login or logout, ends up in the message box below rather than
            // leaving the click handler.
            try
            {


            // Only the M031 and M032 branches use this object.
            UserAuthority.BLL.B_Api bllApi = new UserAuthority.BLL.B_Api();
            // The switch has no default branch, so an unknown menu code does nothing. ShowDialog
            // is modal, so each branch returns only after its dialog has closed.
            switch (pMenuNo)
            {
                case "M003":
                    Forms.frm_MaterialAndBucket frm_MaterialAndBucket = new Forms.frm_MaterialAndBucket();
                    frm_MaterialAndBucket.listAuthModel = pListAuth;
                    // The dialog's doDelegCommon callback forwards the key "MaterialAndBucket" to
                    // the derived window's OnMenuAfterMenuClick.
                    frm_MaterialAndBucket.doDelegCommon += (p) => { OnMenuAfterMenuClick("MaterialAndBucket"); };
                    frm_MaterialAndBucket.ShowDialog();
                    break;
                case "M046":
                    Forms.frm_Material frm_Material = new Forms.frm_Material();

                    frm_Material.ShowDialog();
                    break;
                case "M004":
                    // M004 opens frm_FormulaB in AB mode and frm_Formula otherwise, whereas M075
                    // always opens frm_Formula.
                    if (Mtd.IsUseAB) {
                        Forms.frm_FormulaB frm_FormulaB = new Forms.frm_FormulaB();
                        frm_FormulaB.ShowDialog();
                    }
                    else
                    {
                        Forms.frm_Formula frm_Formula = new Forms.frm_Formula();
                        frm_Formula.ShowDialog();
                    }
                    break;
                case "M075":
                    Forms.frm_Formula frm_Formula1 = new Forms.frm_Formula();
                    frm_Formula1.ShowDialog();
                    break;
                case "M043":
                    Forms.frm_FormulaGroup frm_FormulaGroup = new Forms.frm_FormulaGroup();
                    frm_FormulaGroup.ShowDialog();
                    break;
                case "M051":
                    Forms.frm_Groups frm_Groups = new Forms.frm_Groups();
                    frm_Groups.ShowDialog();
                    break;
                case "M052":
                    Forms.frm_Shifts frm_Shifts = new Forms.frm_Shifts();
                    frm_Shifts.ShowDialog();
                    break;

                case "M031":
                    // After logout in AB mode, the work-order list is refreshed and menu
                    // visibility is recalculated, because the visibility of M004 depends on the
                    // current user group.
                    bllApi.Logout();
                        if (Mtd.IsUseAB)
                        {
                            BLL.B_MainForm.RefreshWorkOrderList();
                            OnMenuInitLoad();
                        }
                    break;
                case "M032":
                    // Login follows the same pattern as M031: refresh and recalculate, but only in
                    // AB mode.
                    bllApi.Login();
                    if (Mtd.IsUseAB)
                    {
                        BLL.B_MainForm.RefreshWorkOrderList();
                            OnMenuInitLoad();
                    }

                    break;
                case "M005":
                    Application.Current.MainWindow.Close();
                    break;
                case "M007":
                    Forms.frm_MaterialBarcode frm_materialBarcode = new Forms.frm_MaterialBarcode();
                    frm_materialBarcode.ShowDialog();
                    break;
                case "M008":
                    Forms.frm_BucketStockAdjust frm_BucketStockAdjust = new Forms.frm_BucketStockAdjust();
                    // M008 and M041 both report the same key, "BucketStock", so the derived window
                    // handles both of them in the same way.
                    frm_BucketStockAdjust.doDelegCommon += (p) => { OnMenuAfterMenuClick("BucketStock"); };
                    frm_BucketStockAdjust.ShowDialog();
                    break;
                case "M041":
                    Forms.frm_TankStorageAdd fm = new Forms.frm_TankStorageAdd();
                    fm.doDelegCommon += (p) => { OnMenuAfterMenuClick("BucketStock"); };
                    fm.ShowDialog();
                    break;
                case "M010":
                    Forms.frm_WorkOrder frm_WorkOrder = new Forms.frm_WorkOrder();
                    // Like M003, this dialog receives the caller's authority list.
                    frm_WorkOrder.listAuthModel = pListAuth;
                    frm_WorkOrder.ShowDialog();
                    break;
                case "M011":
                    Forms.frm_FinishWorkOrder frm_FinishWorkOrder = new Forms.frm_FinishWorkOrder();
                    frm_FinishWorkOrder.ShowDialog();
                    break;
                case "M044":
                    Forms.frm_MFG_InterfaceLog frm_MFG_InterfaceLog = new Forms.frm_MFG_InterfaceLog();
                    frm_MFG_InterfaceLog.ShowDialog();
                    break;

                //m056
                case "M056":
                    Forms.frm_PrintBarcode frm_PrintBarcode = new Forms.frm_PrintBarcode();
                    frm_PrintBarcode.ShowDialog();
                    break;

                case "M040":
                    Forms.frm_Rpt_BatchReport frm_Rpt_BatchReport = new Forms.frm_Rpt_BatchReport();
                    frm_Rpt_BatchReport.ShowDialog();
                    break;
                case "M013":
                    Forms.frm_Rpt_WeighingRecord frm_Rpt_WeighingRecord = new Forms.frm_Rpt_WeighingRecord();
                    frm_Rpt_WeighingRecord.ShowDialog();
                    break;
                case "M014":
                    Forms.frm_WeighingBarcode frm_WeighingBarcode = new Forms.frm_WeighingBarcode();
                    frm_WeighingBarcode.ShowDialog();
                    break;
                case "M015":
                    Forms.frm_Rpt_ErrorLog frm_Rpt_ErrorLog = new Forms.frm_Rpt_ErrorLog();
                    frm_Rpt_ErrorLog.ShowDialog();
                    break;
                case "M016":
                    Forms.frm_Rpt_BucketStockAdjust frm_Rpt_BucketStockAdjust = new Forms.frm_Rpt_BucketStockAdjust();
                    frm_Rpt_BucketStockAdjust.ShowDialog();
                    break;
                case "M017":
                    Forms.frm_Rpt_WorkOrderCostAnalysis frm_Rpt_WorkOrderCostAnalysis = new Forms.frm_Rpt_WorkOrderCostAnalysis();
                    frm_Rpt_WorkOrderCostAnalysis.ShowDialog();
                    break;
                case "M018":
                    Forms.frm_Rpt_BucketStockInRecord frm_Rpt_BucketStockInRecord = new Forms.frm_Rpt_BucketStockInRecord();
                    frm_Rpt_BucketStockInRecord.ShowDialog();
                    break;
                case "M019":
                    Forms.frm_Rpt_MaterialConsumption frm_Rpt_MaterialConsumption = new Forms.frm_Rpt_MaterialConsumption();
                    frm_Rpt_MaterialConsumption.ShowDialog();
                    break;
                case "M020":
                    Forms.frm_Rpt_ManualWeighingInquiry frm_Rpt_ManualWeighingInquiry = new Forms.frm_Rpt_ManualWeighingInquiry();
                    frm_Rpt_ManualWeighingInquiry.ShowDialog();
                    break;
                case "M047":
                    Forms.ReportsForms.frm_Rpt_DataAnalyse frm_Rpt_DataAnalyse = new Forms.ReportsForms.frm_Rpt_DataAnalyse();
                    frm_Rpt_DataAnalyse.ShowDialog();
                        break;
                case "M054":
                    Forms.frm_Rpt_EmptyBucketCheckScaleRecord frm_Rpt_EmptyBucketCheckScaleRecord = new Forms.frm_Rpt_EmptyBucketCheckScaleRecord();
                    frm_Rpt_EmptyBucketCheckScaleRecord.ShowDialog();
                    break;
                case "M058":
                    Forms.frm_Rpt_AutoCheckScaleRecord frm_Rpt_AutoCheckScaleRecord = new Forms.frm_Rpt_AutoCheckScaleRecord();
                    frm_Rpt_AutoCheckScaleRecord.ShowDialog();
                    break;

                case "M072":
                    Forms.frm_Rpt_OperationLog frm_Rpt_OperationLog = new Forms.frm_Rpt_OperationLog();
                    frm_Rpt_OperationLog.ShowDialog();
                    break;

                #region 用户权限
                case "M022":
                    UserAuthority.FormsStyle2.frm_UserChangePassword frm_UserChangePassword = new UserAuthority.FormsStyle2.frm_UserChangePassword();
                    frm_UserChangePassword.ShowDialog();
                    break;
                case "M029":
                    // M029 and M030 do not open a dialog here; they only pass a key to the derived
                    // window.
                    OnMenuAfterMenuClick("SystemConfig");
                    break;
                case "M030":
                    OnMenuAfterMenuClick("FactoryParaConf");
                    break;

                case "M060":
                    var MachineVATParameters = new Forms.frm_MachineVATParameters();
                    // The virtual hook is subscribed, so a save in the dialog reaches the derived
                    // window's override with the saved model.
                    MachineVATParameters.SaveParams += new Forms.frm_MachineVATParameters.SaveParamsEventArgs(
                        ffrm_MachineVATParameters_SaveParams);
                    MachineVATParameters.ShowDialog();
                    break;
                #endregion



                case "M045":
                    // This passes Common.Mtd.Language, which is a different member from the
                    // UserAuthority.Common.Mtd.Language that the language cases set.
                    DataBackupRestore.PCDataBackRestore fm_beki = new DataBackupRestore.PCDataBackRestore(Common.Mtd.Language);
                    fm_beki.ShowDialog();
                    break;

                case "M050":
                    DBDataClear.DBDataClear fm_ss = new DBDataClear.DBDataClear(Common.Mtd.Language);
                    fm_ss.ShowDialog();
                    break;


                case "M055":
                    Forms.frm_ReportView fm_bba = new Forms.frm_ReportView();
                    fm_bba.ShowDialog();
                    break;

                case "M070":
                    Forms.frm_BucketParamSetting fm_cs = new Forms.frm_BucketParamSetting();
                    fm_cs.ShowDialog();
                    break;

                case "M073":
                    Forms.frm_IsPrint is_print = new Forms.frm_IsPrint();
                    // The virtual method is handed over as a delegate, so when the dialog calls
                    // it, the derived window's override runs.
                    is_print.OnChangePrintSetting = OnChangePrintSetting;
                    is_print.ShowDialog();
                    break;

                case "M074":
                    Common.AppConfig appcfg = new Common.AppConfig();
                    appcfg.ShowDialog();
                    break;



                #region UploadAlarm

                // M076 and M077 each only forward a key to OnMenuAfterMenuClick.
                case "M076":
                    OnMenuAfterMenuClick("UploadAlarm");
                    break;

                #endregion

                #region IOState

                case "M077":
                    OnMenuAfterMenuClick("IOState");
                    break;

                #endregion


                #region language


                case "M024":
                    // Each language case stores the culture name in
                    // UserAuthority.Common.Mtd.Language and then passes the same name to
                    // OnChangeLanguage; for example, M026 stores "en-US" and calls
                    // OnChangeLanguage("en-US").
                    UserAuthority.Common.Mtd.Language = "zh-CN";
                    OnChangeLanguage("zh-CN");
                    break;

                case "M025":
                    UserAuthority.Common.Mtd.Language = "zh-TW";
                    OnChangeLanguage("zh-TW");
                    break;

                case "M026":
                    UserAuthority.Common.Mtd.Language = "en-US";
                    OnChangeLanguage("en-US");
                    break;

                case "M027":
                    UserAuthority.Common.Mtd.Language = "id-ID";
                    OnChangeLanguage("id-ID");
                    break;

                case "M028":
                    UserAuthority.Common.Mtd.Language = "vi-VN";
                    OnChangeLanguage("vi-VN");
                    break;

                case "M053":
                    UserAuthority.Common.Mtd.Language = "th-TH";
                    OnChangeLanguage("th-TH");
                    break;


                case "M061":
                    UserAuthority.Common.Mtd.Language = "ko-KR";
                    OnChangeLanguage("ko-KR");
                    break;

                case "M062":
                    UserAuthority.Common.Mtd.Language = "es-ES";
                    OnChangeLanguage("es-ES");
                    break;

                #endregion


                case "M034":
                    // The user-management codes M034, M035, M038, M039, M042 and M069 each open a
                    // modal form from UserAuthority.FormsStyle2 and do nothing after it closes.
                    UserAuthority.FormsStyle2.frm_UserGroup frm_UserGroup = new UserAuthority.FormsStyle2.frm_UserGroup(); frm_UserGroup.ShowDialog();
                    break;
                case "M035":
                    UserAuthority.FormsStyle2.frm_GroupAuthUserWinform frm_GroupAuthUserWinform = new UserAuthority.FormsStyle2.frm_GroupAuthUserWinform(); frm_GroupAuthUserWinform.ShowDialog();
                    break;
                case "M038":
                    UserAuthority.FormsStyle2.frm_User frm_User = new UserAuthority.FormsStyle2.frm_User(); frm_User.ShowDialog();
                    break;
                case "M039":
                    UserAuthority.FormsStyle2.frm_UserGroupMapping frm_UserGroupMapping = new UserAuthority.FormsStyle2.frm_UserGroupMapping(); frm_UserGroupMapping.ShowDialog();
                    break;
                case "M042":
                    UserAuthority.FormsStyle2.frm_Init frm_Init = new UserAuthority.FormsStyle2.frm_Init(); frm_Init.ShowDialog();
                    break;
                case "M069":
                    UserAuthority.FormsStyle2.frm_UserFingerManage frm_UserFingerManage = new UserAuthority.FormsStyle2.frm_UserFingerManage(); frm_UserFingerManage.ShowDialog();
                    break;

            }
            }
            catch (Exception ex)
            {
                // ex.ToString() shows the exception type, the message and the stack trace.
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// This is empty here; a derived window overrides it to receive the parameters saved in the
        /// M060 dialog.
        /// </summary>
        protected virtual void ffrm_MachineVATParameters_SaveParams(Model.MachineVATParametersModel MachineVATParameter)
        {

        }




        #region MenuInitLoad

        /// <summary>
        /// 设置初始菜单的显示隐藏属性
        /// </summary>
        protected void OnMenuInitLoad()
        {
            // Any exception in the visibility updates is caught and shown, and updates that had
            // already been applied remain in effect.
            try
            {
                UserAuthority.BLL.B_Api bLL_Api = new UserAuthority.BLL.B_Api();
                // GetMenu can return null, so each item is checked first and a missing item is
                // skipped without error.
                MenuItem mi_FoolProofing = bLL_Api.GetMenu("M007");
                if (mi_FoolProofing != null)
                {
                    // M007 and M041 are opposites: when FoolProofing is true, M007 is visible and
                    // M041 is collapsed, and when it is false the reverse applies.
                    mi_FoolProofing.Visibility = Mtd.FoolProofing ? Visibility.Visible : Visibility.Collapsed;
                }
                MenuItem mi_BucketStorageAdd = bLL_Api.GetMenu("M041");
                if (mi_BucketStorageAdd != null)
                {
                    mi_BucketStorageAdd.Visibility = Mtd.FoolProofing ? Visibility.Collapsed : Visibility.Visible;
                }

                MenuItem mi_UserFingerManage = bLL_Api.GetMenu("M069");
                if (mi_UserFingerManage != null)
                {
                    // M069 follows IsUseFinger and M073 follows PrintBarcode directly.
                    mi_UserFingerManage.Visibility = Mtd.IsUseFinger ? Visibility.Visible : Visibility.Collapsed;
                }

                MenuItem mi_PrintBarcode = bLL_Api.GetMenu("M073");
                if (mi_PrintBarcode != null)
                {
                    mi_PrintBarcode.Visibility = Mtd.PrintBarcode ? Visibility.Visible : Visibility.Collapsed;
                }

                // Outside AB mode, the visibility of M004 is not changed here.
                if (Mtd.IsUseAB)
                {
                    MenuItem mi_FormulaNew = bLL_Api.GetMenu("M004");
                    if (mi_FormulaNew != null)
                    {
                        // The comparison ignores case because of ToUpper: "level-2a" is visible,
                        // "LEVEL-1" is collapsed, and an empty group number is visible. A null
                        // UserGroupNo throws at ToUpper, and the catch below shows that exception.
                        mi_FormulaNew.Visibility = (UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-1A" ||
                            UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-2A" ||
                            UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "LEVEL-3A" || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == ""
                            || UserAuthority.Common.Mtd.UserGroupNo.ToUpper() == "DEFAULT") ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        #endregion
    }
}
