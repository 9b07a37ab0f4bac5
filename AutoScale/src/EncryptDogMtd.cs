/*
 * Wraps an AutoScaleEncrypt dongle checker, whose events set EncryptDogState and the static
 * RealTimeSoftDogNotify flags that decide whether to log, show a dialog or end the process.
 * AppEncryptDogCheck runs at startup and on every DoTimerDogCheckEvent. WORunEncryptDogCheck
 * checks before a work order and then reads EncryptDogState. Both return without checking when the
 * machine UUID appears in NBCodes or dongleCancel.ISEncrypt() returns true. Every handler and
 * public method catches exceptions and shows ex.Message.
 */
using AutoScale;
using AutoScale.Business.Common.SystemClass;
using AutoScaleEncryptDogMtd;
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using EncryptDogCancel;
using static AutoScale.Business.Common.SystemClass.RealTimeSoftDogValue;

namespace AutoScale
{
    /// <summary>
    /// 加密狗检查方法类
    /// </summary>
    public class EncryptDogMtd
    {
        /// <summary>
        /// Created once in the constructor; every check and event in this class goes through this
        /// instance.
        /// </summary>
        AutoScaleEncrypt autoScaleEncrypt;
        /// <summary>
        /// This buffer is reused; each write clears it first, so every log call records exactly one
        /// line.
        /// </summary>
        ArrayList arrLog = new ArrayList();
        EncryptDogCancel.EncryptDogCancel dongleCancel = new EncryptDogCancel.EncryptDogCancel();
        /// <summary>
        /// The same log file name is used by every WriteReadmeLog call in this class.
        /// </summary>
        string logFileName = "EncryptDogLog";
        /// <summary>
        /// 构造函数，初始化加密狗监听
        /// </summary>
        public EncryptDogMtd()
        {
            //1加密狗检查类
            autoScaleEncrypt = new AutoScaleEncrypt(30);

            // All six handlers are subscribed here and never unsubscribed, so the checker keeps
            // this instance reachable.
            autoScaleEncrypt.DogLoginFailEvent += AutoScaleEncrypt_DogLoginFailEvent;
            autoScaleEncrypt.FactoryTestEvent += AutoScaleEncrypt_FactoryTestEvent;

            autoScaleEncrypt.ExpDateCheckFailEvent += AutoScaleEncrypt_ExpDateCheckFailEvent;
            autoScaleEncrypt.ExpDataPastEvent += AutoScaleEncrypt_ExpDataPastEvent;
            autoScaleEncrypt.DogCheckPassEvent += AutoScaleEncrypt_DogCheckPassEvent;
            autoScaleEncrypt.DoTimerDogCheckEvent += AutoScaleEncrypt_DoTimerDogCheckEvent;

        }

        /// <summary>
        /// 加密狗登录失败事件
        /// </summary>
        /// <param name="obj">object对象传入连接状态状态：SP_SCARD_E_NO_READERS_AVAILABLE;SP_SCARD_E_CANCELLED;SP_SCARD_E_SHARING_VIOLATION;SP_SCARD_E_NO_SMARTCARD;SP_SCARD_E_UNKNOWN_CARD;SP_SCARD_E_PROTO_MISMATCH;SP_SCARD_E_INVALID_VALUE;SCHPIN_NO_DONGLE；</param>
        public void AutoScaleEncrypt_DogLoginFailEvent(Object obj)
        {
            try
            {
                // The state is set to false before branching, so it is false on both the startup
                // path and the runtime path.
                EncryptDogState = false;

                // During startup, the failure shows the A0030 resource text, is logged, and then
                // Environment.Exit(0) ends the process.
                if (RealTimeSoftDogNotify.isInitLoad)
                {
                    MessageBox.Show(Application.Current.FindResource("A0030").ToString(), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);

                    arrLog.Clear();
                    arrLog.Add("加密狗登录验证失败,错误状态：" + obj.ToString());
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login, logFileName);


                    Environment.Exit(0);
                }
                else 
                {
                    // At runtime, the DogLoginFail latch means only the first failure logs and
                    // shows a dialog; this class never resets it. Dispatcher.Invoke runs the
                    // dialog on the UI thread and blocks this handler until the dialog closes.
                    if (!RealTimeSoftDogNotify.DogLoginFail)
                    {
                        RealTimeSoftDogNotify.DogLoginFail = true;
                        arrLog.Clear();
                        arrLog.Add("加密狗登录验证失败,错误状态：" + obj.ToString());
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login, logFileName);
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            new WMsgBoxDogFail("",  Application.Current.FindResource("A0030").ToString()).ShowDialog();
                        }));
                    }
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }


        /// <summary>
        /// 厂内试机中事件
        /// </summary>
        /// <param name="obj">厂内试机中： Bool</param>
        public void AutoScaleEncrypt_FactoryTestEvent(Object obj)
        {
            try
            {
                // The state is set to true whatever the value of obj.
                EncryptDogState = true;

                // Convert.ToBoolean returns false for null, and for a value it cannot convert it
                // throws, which the catch below then shows.
                if (Convert.ToBoolean(obj))
                {
                    RealTimeSoftDogNotify.isSoftDogPicShow = true;
                    if (RealTimeSoftDogNotify.isInitLoad)
                    {
                        System.Windows.MessageBox.Show("厂内试机中", "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                        // This is the only place in this class that clears isInitLoad, so later
                        // events go through the runtime branches.
                        RealTimeSoftDogNotify.isInitLoad = false;
                    }
                    else
                    {
                        // The dialog runs from a background task, so the handler returns without
                        // waiting. The isMsgShow flag allows only one dialog until a false result
                        // clears it.
                        Task t = new Task(() =>
                        {
                            if (!RealTimeSoftDogNotify.isMsgShow)
                            {
                                RealTimeSoftDogNotify.isMsgShow = true;
                                Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    new WMsgBoxDog("系统状态", "厂内试机中").ShowDialog();
                                }));
                            }
                        });
                        t.Start();
                    }
                }
                else
                {
                    // A false result clears both flags, so the next true result can show the
                    // picture and the dialog again.
                    RealTimeSoftDogNotify.isSoftDogPicShow = false;
                    RealTimeSoftDogNotify.isMsgShow = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 加密狗有效期验证失败事件
        /// </summary>
        /// <param name="obj">status：加密狗有效期受损无法验证时抛出</param>
        public void AutoScaleEncrypt_ExpDateCheckFailEvent(Object obj)
        {
            try
            {
                // This failure only logs and sets the state to false; it shows no dialog.
                arrLog.Clear();
                arrLog.Add("加密狗有效期验证失败,错误状态：" + obj.ToString());
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login, logFileName);

                EncryptDogState = false;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 加密狗有效期事件
        /// </summary>
        /// <param name="obj">null：加密狗有效期已过，无法继续使用时抛出</param>
        public void AutoScaleEncrypt_ExpDataPastEvent(Object obj)
        {
            try
            {
                // Expiry is handled in the same way, with a fixed log text because obj is not
                // used.
                arrLog.Clear();
                arrLog.Add("加密狗有效期验证失败,已过期");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Login, logFileName);
                EncryptDogState = false;

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 加密狗检查通过事件
        /// </summary>
        /// <param name="obj">null</param>
        public void AutoScaleEncrypt_DogCheckPassEvent(Object obj)
        {
            try
            {
                // This is the only handler that sets the state to true without touching any other
                // flag.
                EncryptDogState = true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 定时加密狗检查事件
        /// </summary>
        /// <param name="obj">null</param>
        public void AutoScaleEncrypt_DoTimerDogCheckEvent(Object obj)
        {
            try
            {
                // The timer event runs the full startup check again, including the bypass test.
                AppEncryptDogCheck();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 加密狗状态
        /// </summary>
        public bool EncryptDogState { get; set; }

        /// <summary>
        /// 程序开启时加密检狗查
        /// </summary>
        public void AppEncryptDogCheck()
        {
            try
            {


                // On the bypass path, EncryptDogState is not changed here, whereas
                // WORunEncryptDogCheck sets it to true on the same path.
                if (NBCodes.Contains(FingerPrint.GetUUID()) || dongleCancel.ISEncrypt())
                    return;

                // The startup check passes true, while WORunEncryptDogCheck passes false.
                autoScaleEncrypt.AutoScaleEncryptDogCheck(true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 工单运行加密检查
        /// </summary>
        public void WORunEncryptDogCheck()
        {
            try
            {
                if (
                    NBCodes.Contains(FingerPrint.GetUUID()) || dongleCancel.ISEncrypt()
                    )
                {
                    // On the bypass path the state is forced to true, so callers that read
                    // EncryptDogState afterwards see a pass.
                    EncryptDogState = true;
                    return;
                }
                autoScaleEncrypt.AutoScaleEncryptDogCheck(false);

                // The state is read right after the check call, and a log line is written only
                // when it is false.
                if (!EncryptDogState)
                {
                    this.arrLog.Clear();
                    this.arrLog.Add("工单启动失败,加密狗已过期");
                    Log.GetIns().WriteReadmeLog(this.arrLog, Log.LogType.Login, logFileName);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// 加密狗有效期
        /// </summary>
        /// <returns></returns>
        public string GetExpiryDate()
        {
            // If GetExpiryDate throws, the message is shown and an empty string is returned.
            string P_Res = string.Empty;
            try
            {
                P_Res = autoScaleEncrypt.GetExpiryDate();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
            return P_Res;
        }

        #region 无加密卡NameCode

        /// <summary>
        /// 无加密卡NameCode
        /// </summary>
        public static string[] NBCodes = new string[] { "9E06C701-53C8-11CB-A96E-A19063A2AB9A", "9A7B-1C1D-BBF5-A91E-E30F-A924-A926-0735", "49C3B6CC-3482-11B2-A85C-8665CC4E2ADD", "EB3E-DBCB-8313-ED39-D323-793E-F1F5-9D78", "1777E581-54AD-11CB-B51C-B5A6F6E660BB", "4C4C4544-0034-5A10-8033-C6C04F5A5931", "CAF3DA4C-2ED3-11B2-A85C-8C6E9F8190F7", "39DE1481-5455-11CB-9F65-A979F9D5BEBE", "CD64CEE1-8F29-11DE-946C-818D8A02FDE3", "554C1E01-545B-11CB-B4D4-80903495553F", "DC01EC01-53C4-11CB-A8D0-F7974BA934DA", "76537ACC-300B-11B2-A85C-983F12475130", "8BC7A54C-3009-11B2-A85C-AE38F811FD94" };
        #endregion
    }

}
