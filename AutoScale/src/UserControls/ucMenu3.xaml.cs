/*
 * Hosts the application's main menu, whose items the UserAuthority B_Api helper builds into mRoot,
 * and shows the program version and the logged-in user. On load it generates the menu with
 * configuration-based hidden items and permissions, localizes it, and fills the version and user
 * labels. B_Api calls back into MenuClickDelegEvent3 on item clicks, which forwards to the
 * MenuClickDeleg event, and into deleg1 for form authority checks. _changeLanguage swaps the
 * resource dictionary, raises ChangeLang and re-localizes the menu.
 */
using AutoScale.BLL;
using AutoScale.BLL.Manual;
using Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using UserAuthority.BLL;
using UserAuthority.DAL;
using UserAuthority.Common;
using System.ComponentModel;
using UserAuthority.Model;

namespace AutoScale.UserControls
{
    /// <summary>
    /// Interaction logic for ucMenu3.xaml
    /// </summary>
    public partial class ucMenu3 : UserControl
    {
        //改变语言
        public delegate void ParamEventArgs(string MenuCode);
        //菜单点击后,需要做的处理
        public delegate void MenuClickDelegType(string MenuNo, List<AuthModel> ListAuth);

        #region 事件

        public event ParamEventArgs AfterMenuClick;
        public event ParamEventArgs ChangeLang;
        public event MenuClickDelegType MenuClickDeleg;

        #endregion
        public ucMenu3()
        {
            InitializeComponent();
        }

        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GenerateMenu();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UserAuthority.BLL.B_Api _api = new B_Api();
                _api.MenuSetLanguage(ref mRoot);
            }

            // The label text is "v:" followed by the executing assembly's version and, in
            // brackets, the assembly file's last write time formatted as yyyyMMdd.
            AppVer.Text = string.Format("v:{0}[{1}]", Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                        File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd"));

            string currentUser = App.Current.TryFindResource("LoginUser") != null ? App.Current.TryFindResource("LoginUser").ToString() : "当前用户";
            LoginUser.Text = currentUser;
        }

        public void MenuLoad()
        {
            // Re-runs the full Loaded sequence with null arguments, which that handler never
            // reads, so the menu is regenerated and relabeled.
            UserControl_Loaded(null, null);
        }

        private void _deleg1(string[] p)
        {
        }

        public void GenerateMenu()
        {
            try
            {
                // The UserAuthority language is synced from the host setting before the menu is
                // built.
                UserAuthority.Common.Mtd.Language = Common.Mtd.Language;//如果为中文 cn/en

                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    UserAuthority.BLL.B_Api _api = new B_Api();
                    _api.SetMenuClickDelegentEvent(MenuClickDelegEvent3);
                    // Menu codes are added to the hide list before _api.GenerateMenu builds mRoot.
                    // M048 and M049 are hidden when OnLineManualScaleType is 0, M058 when
                    // automatic scale checking is off, and M060 unless CommType is 1 and
                    // FunctionType is 3.
                    if (Common.Mtd.OnLineManualScaleType == 0)
                    {
                        _api.ArrHideMenu.Add("M048");
                        _api.ArrHideMenu.Add("M049");
                    }
                    if (Common.Mtd.isAutoCheckScale == false)//不启用自动核秤 屏蔽菜单“秤差数据统计报表”
                    {
                        _api.ArrHideMenu.Add("M058");
                    }
                    if (Common.Mtd.CommType != 1 || Common.Mtd.FunctionType != 3) //若不是手动秤项目，则屏蔽“手动称计量数据技术报表”菜单
                    {
                        _api.ArrHideMenu.Add("M060");
                    }
                    _api.GenerateMenu(ref mRoot);

                    //权限设置
                    _api.SetAuthorityWPFMenu();
                    // deleg1 ignores its argument and only refreshes the user label, for both the
                    // form authority check and init callbacks.
                    _api.SetFormAuthCheckDelegentEvent(deleg1);
                    _api.SetFormAuthInitDelegentEvent(deleg1);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.ToString());
            }
        }

        //显示当前用户
        private void deleg1(string[] p)
        {
            try
            {
                string currentUser = App.Current.TryFindResource("LoginUser") != null ? App.Current.TryFindResource("LoginUser").ToString() : "当前用户";
                // The label shows the LoginUser resource text, or a fixed fallback when that
                // resource is missing. The nickname is appended only when it is not empty, and any
                // exception is swallowed.
                CurrentUser = UserAuthority.Common.Mtd.UserNickName == "" ? currentUser : (currentUser + UserAuthority.Common.Mtd.UserNickName);
            }
            catch (Exception)
            {
            }
        }

        //改变语言
        public void _changeLanguage(string pLan)//zh-CN en
        {
            try
            {
                // The language is stored first, so it keeps pLan even if loading the dictionary
                // throws and that exception is swallowed below.
                Common.Mtd.Language = pLan;
                string filepath = string.Format("Resources/Resources.{0}.xaml", pLan);
                // Each call adds another merged dictionary, and WPF resolves keys from the last
                // added one first, so the newest language wins.
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(filepath, UriKind.RelativeOrAbsolute) });
                if (ChangeLang != null) ChangeLang("");

                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    UserAuthority.BLL.B_Api _api = new B_Api();
                    _api.MenuSetLanguage(ref mRoot);
                    deleg1(null);
                }
            }
            catch (Exception)
            {
            }
        }

        #region 内部事件
        //菜单选择事件

        void MenuClickDelegEvent3(string pMenuNo, List<AuthModel> pListAuth)
        {
            try
            {
                if (MenuClickDeleg != null)
                {
                    // Exceptions thrown by subscribers are swallowed here and do not reach B_Api.
                    MenuClickDeleg(pMenuNo, pListAuth);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// 模拟按下并松开Windows键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AppVer_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            AutoScale.Forms.Classes.Class1.KeyboardSend.KeyDown(System.Windows.Forms.Keys.LWin);
            AutoScale.Forms.Classes.Class1.KeyboardSend.KeyUp(System.Windows.Forms.Keys.LWin);
        }

        #region 外部调用
        //当前用户 
        public string CurrentUser
        {
            // Write-only property that replaces the LoginUser text block's content directly.
            set { LoginUser.Text = value; }
        }
        #endregion
    }
}
