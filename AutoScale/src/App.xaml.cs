/*
 * Starts a single-instance WPF program. At startup a named mutex rejects a second copy. The
 * startup handler then copies app settings, a few dash-separated packed settings and one INI value
 * into static fields of Common.Mtd. It makes sure a local SQL Server service is running, loads
 * language resources and device data, and picks the first window from FunctionType, CommType and
 * MachineType. Three global handlers, registered in the constructor, log exceptions that escape
 * the UI thread, tasks or the app domain.
 */
using System.Windows;
using System.Threading;
using System;
using System.Configuration;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace AutoScale
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {

        /// <summary>
        /// Held in a field so the named mutex stays referenced, and owned, for the life of the
        /// application; while it exists a later start finds the name already taken.
        /// </summary>
        private Mutex mutex; //互斥对象

        /// <summary>
        /// Both hooks are attached in the constructor, before WPF raises Startup, so the startup
        /// handler runs and exception logging is in place for everything after it.
        /// </summary>
        public App()
        {
            this.Startup += new StartupEventHandler(App_Startup);
            RegisterEvents();
        }

        /// <summary>
        /// The window set in StartupUri here is the one WPF opens after this handler returns. Each
        /// early Environment.Exit ends the process with code 0 before any window exists.
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                bool isOK;
                // The mutex is requested as initially owned under the name "AutoScale"; isOK comes
                // back false when another process already created it, which is how a second
                // instance is detected.
                mutex = new Mutex(true, "AutoScale", out isOK);
                if (!isOK)
                {
                    MessageBox.Show("程序已打开", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                    Environment.Exit(0);
                    return;
                }

                //从配置文件AppConfig读出BU编号
                Common.Mtd.BU_Code = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["BU_Code"].ToString()) ? "A1" : ConfigurationManager.AppSettings["BU_Code"].ToString();

                //从配置文件AppConfig读出机台编号
                Common.Mtd.MachineID = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["MachineID"].ToString()) ? "1" : ConfigurationManager.AppSettings["MachineID"].ToString();
                
                //从配置文件AppConfig读出最小放料量值
                Common.Mtd.BucketLowGaugeValue = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["BucketLowGaugeValue"].ToString()) ? 0 : decimal.Parse(ConfigurationManager.AppSettings["BucketLowGaugeValue"].ToString());

                //从配置文件AppConfig读机台类型
                Common.Mtd.MachineType = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["MachineType"].ToString()) ? 20 : int.Parse(ConfigurationManager.AppSettings["MachineType"].ToString());

                //从配置文件AppConfig读功能类型
                Common.Mtd.FunctionType = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["FunctionType"].ToString()) ? 0 : int.Parse(ConfigurationManager.AppSettings["FunctionType"].ToString());

                //语言
                Common.Mtd.Language = ConfigurationManager.AppSettings["Language"].ToString();

                //条码校验类型
                Common.Mtd.BarcodeCheckingType = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["BarcodeCheckingType"].ToString()) ? "1" : ConfigurationManager.AppSettings["BarcodeCheckingType"].ToString();

                //是否连接MES 
                Common.Mtd.MESExist = ConfigurationManager.AppSettings["MESExist"].ToString() == "Y";

                //配方是否需要审核
                Common.Mtd.FormulaNeedVerify = ConfigurationManager.AppSettings["FormulaNeedVerify"].ToString() == "Y";

                //允许删除配方状态
                Common.Mtd.AllowDeleteFormula = ConfigurationManager.AppSettings["AllowDeleteFormula"].ToString();

                //强制防呆控制
                Common.Mtd.FoolProofing = ConfigurationManager.AppSettings["FoolProofing"].ToString() == "Y";

                //整包条码下载是否需要整包上传
                Common.Mtd.CompletionBarcodeUpload = ConfigurationManager.AppSettings["CompletionBarcodeUpload"].ToString() == "Y";

                //通讯方式
                Common.Mtd.CommType = int.Parse(ConfigurationManager.AppSettings["CommType"].ToString());

                //联机手动秤方式
                Common.Mtd.OnLineManualScaleType = int.Parse(ConfigurationManager.AppSettings["OnLineManualScaleType"].ToString());

                // Like the reads above, this calls ToString on the raw setting, so the key must
                // exist: a missing key yields null and the call throws, and a non-numeric CommType
                // or MachineType makes int.Parse throw, both landing in the outer catch. Flags are
                // true only for an exact, case-sensitive "Y". Blank values above fall back to
                // defaults, e.g. a blank MachineType becomes 20 and a blank BU_Code becomes "A1".
                Common.Mtd.ISOpenCHM = ConfigurationManager.AppSettings["ISOpenCHM"].ToString() == "Y";

                //Excel文件开始读取的相对父路径
                Common.Mtd.ImportPath = ((ConfigurationManager.AppSettings["ImportPath"] == null) || (string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["ImportPath"].ToString()))) ? "D\\File" : ConfigurationManager.AppSettings["ImportPath"].ToString().Trim();

                //数据库模式
                Common.Mtd.IntegratedDbMode = ConfigurationManager.AppSettings["IntegratedDbMode"].ToString() == "Y";

                //排空校验方式
                Common.Mtd.EmptyBucketCheckScaleMode = ConfigurationManager.AppSettings["EmptyBucketCheckScaleMode"].ToString();

                //手动秤配置项
                Common.Mtd.ManualScaleConfig = ConfigurationManager.AppSettings["ManualScaleConfig"].ToString();

                //是否启用ModbusInterface
                if (ConfigurationManager.AppSettings["UseModbusInterface"] != null)
                {
                    // Only read when the key exists; without it UseModbusInterface keeps whatever
                    // value Common.Mtd already holds.
                    Common.Mtd.UseModbusInterface = ConfigurationManager.AppSettings["UseModbusInterface"].ToString() == "Y";
                }

                //打印相关
                Common.Mtd.PrintBarcode = ConfigurationManager.AppSettings["PrintBarcode"].ToString() == "Y";
              
                //解析配置方式
                if (ConfigurationManager.AppSettings["ManualScaleConfig"] != null)
                {
                    try
                    {
          
                        // Eight dash-separated fields in a fixed order: "1-2-0-1-8-0-1-0" gives
                        // MSBucket true, MSBucketNum 2, MSDischargeLock false, MSEntryLock true,
                        // MSScaleType 8, MSCommunicationType 0, isMeteringLamp true and MSType
                        // false. Only "1" counts as true for the flag fields.
                        Common.Mtd.ManualScaleConfig = ConfigurationManager.AppSettings["ManualScaleConfig"].ToString();
                        List<string> list = Common.Mtd.ManualScaleConfig.Split('-').ToList<string>();

                        // Split always returns at least one element, so this test passes for any
                        // string; a value with fewer than eight fields throws at the first missing
                        // index. The catch then shows a message and startup carries on, with the
                        // fields assigned before that index already changed.
                        if (list.Count > 0)
                        {
                            Common.Mtd.MSBucket = list[0] == "1";
                            Common.Mtd.MSBucketNum = Convert.ToInt32(list[1]);
                            Common.Mtd.MSDischargeLock = list[2] == "1";
                            Common.Mtd.MSEntryLock = list[3] == "1";
                            Common.Mtd.MSScaleType = Convert.ToInt32(list[4]);
                            Common.Mtd.MSCommunicationType = Convert.ToInt32(list[5]);
                            Common.Mtd.isMeteringLamp = list[6] == "1";//是否启用手动秤称量灯
                            Common.Mtd.MSType = list[7] == "1"; //最终下料称量是否复称
                        }
                    }
                    catch
                    {
                        MessageBox.Show("AppConfig->ManualScaleConfig Error!");
                    }

                }

                //自动对秤参数
                if (ConfigurationManager.AppSettings["AutoCheckScaleParam"] != null)
                {
                    // Expected as "Y-tolerance", e.g. "Y-0.5" turns on isAutoCheckScale with
                    // tolerance 0.5. There is no inner catch here, so a value without a second
                    // field or with a non-numeric tolerance ends the process through the outer
                    // catch. The number is parsed with the thread's current culture.
                    List<string> list = ConfigurationManager.AppSettings["AutoCheckScaleParam"].ToString().Split('-').ToList<string>();
                    Common.Mtd.isAutoCheckScale = list[0] == "Y";
                    Common.Mtd.AutoCheckScaleTolerance = Convert.ToDecimal(list[1]);
                }

                //指纹功能
                if (ConfigurationManager.AppSettings["FingerConfig"] != null)
                {
                    try
                    {
                        // Two dash-separated flags: "Y-N" sets IsUseFinger true and IsFingerLogin
                        // false. A single field throws on list[1], which the catch reports before
                        // startup continues with IsUseFinger already set.
                        List<string> list = ConfigurationManager.AppSettings["FingerConfig"].ToString().Split('-').ToList<string>();
                        if (list.Count > 0)
                        {
                            Common.Mtd.IsUseFinger = list[0] == "Y"; //是否启用指纹功能
                            Common.Mtd.IsFingerLogin = list[1] == "Y"; //是否启用指纹登录
                        }
                    }
                    catch
                    {
                        MessageBox.Show("AppConfig->FingerConfig Error!");
                    }
                }

                //界面是否需要显示配方名
                Common.Mtd.ShowFormulaName = ConfigurationManager.AppSettings["ShowFormulaName"].ToString() == "Y";

                //界面是否需要显示零件名
                Common.Mtd.ShowPartName = ConfigurationManager.AppSettings["ShowPartName"].ToString() == "Y";

                //计米器小数点后位数
                Common.Mtd.MeterDigits = Convert.ToInt32(ConfigurationManager.AppSettings["MeterDigits"].ToString());

                //是否不适用最后一位校验
                Common.Mtd.LastScaleNoCheck = ConfigurationManager.AppSettings["LastScaleNoCheck"].ToString() == "Y" ? true : false;

                //全试机开关
                var SwitchSystemINIDir = AppDomain.CurrentDomain.BaseDirectory + "SwitchSystem.ini";
                // Read from SwitchSystem.ini in the application base directory; an empty result
                // leaves IsUseAB at its existing value, otherwise only "Y" sets it true.
                var tempIsUseAB = Common.INIHelper.Read("IsUseAB", "IsUseAB", SwitchSystemINIDir);
                if (!string.IsNullOrEmpty(tempIsUseAB))
                    Common.Mtd.IsUseAB = tempIsUseAB == "Y" ? true : false;

                Common.Mtd.ShowQRCode = ConfigurationManager.AppSettings["ShowQRCode"].ToString() == "Y";

                Common.Mtd.ExistLotNo = ConfigurationManager.AppSettings["ExistLotNo"].ToString() == "Y";

                //撞桶报警
                Common.Mtd.MeterOver = ConfigurationManager.AppSettings["MeterOver"].ToString() == "Y";

                //检查数据库服务
                string dbip = ConfigurationManager.AppSettings["DBIP"].ToString();
                if (dbip.IndexOf('.') == 0 || dbip.IndexOf("127.0.0.1") == 0)
                {
                    // 初始化一个ServiceController对象
                    System.ServiceProcess.ServiceController serviceController1 = new System.ServiceProcess.ServiceController();
                    serviceController1.MachineName = "localhost"; // 本机
                    int i = dbip.IndexOf("\\");
                    if (i > 0)
                    {
                        serviceController1.ServiceName = string.Format("MSSQL${0}", dbip.Substring(i + 1).ToUpper());
                    }
                    else
                    {
                        serviceController1.ServiceName = "MSSQLSERVER";
                    }
                    bool has = false;
                    // The service is first looked up by exact name among all local services, so a
                    // missing instance takes the else branch with its own message instead of
                    // failing inside Refresh or Start.
                    System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
                    foreach (var item in services)
                    {
                        if (item.ServiceName == serviceController1.ServiceName)
                        {
                            has = true;
                            break;
                        }
                    }
                    if (has)
                    {
                        serviceController1.Refresh(); // 先刷新一下，否则服务状态不实时
                        if (serviceController1.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                        {
                            // Start throws if the service cannot be started, for example without
                            // the rights to control services; that exception reaches the outer
                            // catch and the process exits.
                            serviceController1.Start();
                            // The wait is bounded at 30 s, as in B_AppConfig.SQLServerStart; a
                            // service that has not reached Running by then stops startup.
                            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                            {
                                // Polling runs on a separate task so the caller can stop waiting
                                // even if the service never reaches Running. Each 500 ms sleep is
                                // followed by Refresh, without which Status would keep its cached
                                // value and the loop would not end.
                                while (serviceController1.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                                {
                                    System.Threading.Thread.Sleep(500);
                                    serviceController1.Refresh();
                                }
                            });
                            task.Start();
                            if (!task.Wait(TimeSpan.FromSeconds(30)))
                            {
                                MessageBox.Show("Database service did not start. Please contact your system administrator.");
                                Environment.Exit(0);
                                return;
                            }
                            task.Dispose();
                        }
                        
                    }
                    else
                    {
                        MessageBox.Show("Database service does not exist. Please contact your system administrator.");
                        // The database service is missing, so startup stops here and the process
                        // exits.
                        Environment.Exit(0);
                        return;
                    }

                }

                //语言
                if (!string.IsNullOrEmpty(Common.Mtd.Language)) Thread.CurrentThread.CurrentUICulture = new CultureInfo(Common.Mtd.Language);

                // Language "en-US" gives "Resources/Resources.en-US.xaml". The dictionary is
                // merged into the application resources, so windows created afterwards resolve
                // their resource keys from it. A file that cannot be loaded throws into the outer
                // catch.
                string src = string.Format("Resources/Resources.{0}.xaml", Common.Mtd.Language);
                Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(src, UriKind.RelativeOrAbsolute) });

                //清理文件
                new Common.Mtd().ClearLogs();

                //设备配置文件 XML\DeviceService.xml: 各工站的 PLC 点位, 标签, 词组 (读一次, 各画面查找)
                Business.Common.SystemClass.LoadDeviceXml.InitDevice();

                HostDialogs.Join();
                var curApp = Application.Current;
                // The screen is chosen from FunctionType first, then CommType or MachineType. An
                // unlisted FunctionType, or an unlisted MachineType within a listed case, exits
                // the process.
                switch (Common.Mtd.FunctionType)
                {
                    // FunctionType 0 and 1 share the AutoDAMachine window without looking at
                    // CommType or MachineType.
                    case 0:
                    case 1:
                        curApp.StartupUri = new Uri("AutoDAMachine.xaml", UriKind.RelativeOrAbsolute);
                        break;
                    case 2:
                        // For manual mode a CommType other than 0 or 1 exits the process.
                        if (Common.Mtd.CommType == 0)
                        {
                            // Example: FunctionType 2 with CommType 0 and MachineType 8 opens
                            // ManualScaleSWS; the same with CommType 1 opens ManualScaleSWS_OPC
                            // whatever MachineType is.
                            switch (Common.Mtd.MachineType)
                            {
                                case 8:
                                    curApp.StartupUri = new Uri("ManualScaleSWS.xaml", UriKind.RelativeOrAbsolute);
                                    break;
                                default:
                                    Environment.Exit(0);
                                    return;
                            }
                        }
                        else if (Common.Mtd.CommType == 1)
                            curApp.StartupUri = new Uri("ManualScaleSWS_OPC.xaml", UriKind.RelativeOrAbsolute);
                        else
                        {
                            Environment.Exit(0);
                            return;
                        }
                        break;
                    case 3:
                        // FunctionType 3 opens a window only when MachineType is 99.
                        switch (Common.Mtd.MachineType)
                        {
                            case 99:
                                curApp.StartupUri = new Uri("ManualScaleOffline.xaml", UriKind.RelativeOrAbsolute);
                                break;
                            default:
                                Environment.Exit(0);
                                return;
                        }
                        break;
                    case 9: // 测试环境专用编号
                        // FunctionType 9 accepts only MachineType 999, 42 or 8, each mapped to its
                        // own window.
                        switch (Common.Mtd.MachineType)
                        {
                            case 999:// 手动秤仿真
                                curApp.StartupUri = new Uri("ManualScaleSWS_test.xaml", UriKind.RelativeOrAbsolute);
                                break;
                            case 42:
                                curApp.StartupUri = new Uri("M0402_test.xaml", UriKind.RelativeOrAbsolute);
                                break;
                            case 8:
                                curApp.StartupUri = new Uri("M0804.xaml", UriKind.RelativeOrAbsolute);
                                break;
                            default:
                                Environment.Exit(0);
                                return;
                        }
                        break;
                    default:
                        Environment.Exit(0);
                        return;
                }

                try
                {
                    // A failure here only shows its message; unlike the outer catch, startup
                    // continues and the chosen window still opens.
                    if (Common.Mtd.UseModbusInterface)
                        Business.ModbusServer.StartModbusTcpServer(Common.Mtd.CommType);
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                // EmptyBucketCheckScaleMode is read earlier without a null check, so the key must
                // exist for StartsWith to run. The XML file is looked up under the Windows Forms
                // startup path.
                if (Common.Mtd.EmptyBucketCheckScaleMode.StartsWith("1") && System.IO.File.Exists(System.Windows.Forms.Application.StartupPath
                                + "/XML/EmptyBucketCheckScaleMode.xml"))
                {
                    Common.ConfigJudge.SaveEmptyBucketCheckScaleMode(false);
                }
                // The database connection test runs after the window is chosen but before WPF
                // opens it.
                BLL.B_MainForm mf = new BLL.B_MainForm();
                mf.TestDBConn();

                //启动服务器
                BLL.Forms.B_AppConfig ac = new BLL.Forms.B_AppConfig();
                // GetAppConfigList runs before SqlTime on the same instance; SQLServerStart is
                // called only when SqlTime returns false.
                ac.GetAppConfigList();
                if (!ac.SqlTime())
                {
                    ac.SQLServerStart();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step above, such as a missing setting or a failed parse, end
                // the process here with exit code 0 after the message. Later steps do not run and
                // no window is opened.
                MessageBox.Show(ex.Message);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 注册运行时未捕获的异常
        /// </summary>
        private void RegisterEvents()
        {
            // The empty catch discards any failure while attaching handlers, so startup never
            // stops because of it.
            try
            {
                //UI线程未捕获异常处理事件（UI主线程）
                this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

                //Task线程内未捕获异常处理事件
                System.Threading.Tasks.TaskScheduler.UnobservedTaskException += new EventHandler<System.Threading.Tasks.UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException);

                //Task线程外未捕获异常处理事件
                System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            }
            catch
            {

            }
        }

        /// <summary>
        /// UI线程未捕获异常处理事件（UI主线程）
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Common.Log.GetIns().WriteErrorLog(e.Exception, Common.Log.LogType.Error);
                // Setting Handled keeps the dispatcher running instead of letting the exception
                // end the application. If writing the log throws first, Handled stays false and
                // the exception takes its normal course.
                e.Handled = true;
            }
            catch { }
        }

        /// <summary>
        /// Task线程内未捕获异常处理事件
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                // The event carries an AggregateException, and each of its inner exceptions is
                // logged as a separate entry.
                foreach (var ex in e.Exception.InnerExceptions)
                {
                    Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.Error);
                }
                // SetObserved marks the exception as seen so the runtime's unobserved-task policy
                // does not escalate it; it is skipped if logging throws first.
                e.SetObserved();
            }
            catch { }
        }

        /// <summary>
        /// Task线程外未捕获异常处理事件
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The exception object is logged itself; a non-Exception object is wrapped with its
            // text. This event cannot keep the process alive.
            Common.Log.GetIns().WriteErrorLog(e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject)) { Source = "Unhandled exception." }, Common.Log.LogType.Error);
        }

    }
}
