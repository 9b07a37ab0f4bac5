/*
 * Startup and reset logic for the SMicroScale01 station control. The constructor reads the
 * station's device and print configuration, builds one FatekProtocol client or handshake/notify
 * object per job, binds each to its completion callback, and starts background tasks for polling
 * and initial writes. Startup runs StartupRun, then MNStartup, and its completion sets MState to
 * RUNNING. Reset runs PCRest, then SystemReset, which writes zeros to the "SystemReset" contacts
 * and waits on isSystemReset. The write callback sets that flag, clears the work queue and state,
 * and calls ResetRun to signal the "DeviceReset" group.
 */
using AutoScale.BLL.Forms;
using AutoScale.Business.Common.Device;
using AutoScale.Business.Common.File;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Model;
using Common;
using DeviceService;
using DeviceService.Device;
using DeviceService.NetWork.ReceiveEvent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace AutoScale.Business.StationUI
{
	/// <summary>
	/// SMicroScale.xaml 的互動邏輯
	/// </summary>
	public partial class SMicroScale : UserControl
	{
		/// <summary>
		/// Starts as Error, so PCRest ignores reset clicks until other code moves the state away
		/// from Error.
		/// </summary>
		public StateMachine RunningState = StateMachine.Error;

		/// <summary>
		/// Key used to pick this station's device service and print settings from LoadDeviceXml;
		/// the constructor sets it before any lookup.
		/// </summary>
		private string StationName = "";

		/// <summary>
		/// Stays 12 if the constructor fails before assigning it, for example when MachineType is
		/// not a number.
		/// </summary>
		private int BarrelNum = 12;

		private int ScaleNum = 12;

		/// <summary>
		/// Log buffer; each log call replaces it with a new ArrayList before adding lines, so
		/// earlier entries are never written twice.
		/// </summary>
		private ArrayList arrLog = new ArrayList();

		private List<FormulaModel> fms = new List<FormulaModel>();

		private List<WeighingModel> listFormulas = new List<WeighingModel>();

		private BLL.Forms.B_WorkOrder b_WorkOrder = new BLL.Forms.B_WorkOrder();

		private BLL.Forms.B_WeighingRecord b_WeighingRecord = new BLL.Forms.B_WeighingRecord();

		private ConvertHelper<FormulaModel> chFormulaModel = new ConvertHelper<FormulaModel>();

		private FileFunction ff = new FileFunction();

		/// <summary>
		/// Handshake flag between SystemReset and FpSystemReset_WriteMixedDataComplete: false while
		/// a reset write waits for its completion, true once the callback has run.
		/// </summary>
		private bool isSystemReset = true;

		private bool isAutoManual = true;

		private bool RestON = false;

		private bool RestOFF = false;

		private bool isDownLoadON = false;

		private bool isFormula = true;

		private bool isDownLoadOFF = false;

		private bool isFpUpLoadON = false;

		private bool isFpUpLoadOFF = false;

		private bool isWeighingData = false;

		private bool isNextFlag = false;

		private bool isReady = false;

		private bool isState = false;

		private bool isCurrentConnection = false;

		private int sleepTime = 0;

		private bool isPauseON = true;

		private bool isPauseOFF = true;

		private bool isPCAlarmON = true;

		private bool isPCAlarmOFF = true;

		private bool isFoolProofing = false;

		private bool isFormulaUpt = true;

		private List<WeighingModel> listUptFormulas = new List<WeighingModel>();

		private string uptWorkOrderNo = "";

		private FormulaEntryParamModel uptFepm = new FormulaEntryParamModel();

		private bool isam = false;

		private bool isKeepON = true;

		private bool isKeepOFF = true;

		private Mutex myMutex = null;

		public SMicroScale()
		{
			InitializeComponent();
			// Any exception here is only logged, and every field assigned after the failing line
			// stays unset; StartupRun and ResetRun check their notifier for null for that reason.
			try
			{
				MachineRealTime = new MachineNotify();
				MachineRealTime.PCError = false;
				StationName = "SMicroScale01";
				// MachineType must parse as an integer; otherwise int.Parse throws and the catch
				// skips all remaining setup.
				BarrelNum = int.Parse(SysteSetting.MachineType);
				// Out-of-range values fall back to 12 instead of the nearest bound, so 3 and 15
				// both give 12, while 8 stays 8.
				if (BarrelNum < 4 || BarrelNum > 12)
				{
					BarrelNum = 12;
				}
				// Each barrel has one scale position, so both counts are always equal.
				ScaleNum = BarrelNum;
				arrLog = new ArrayList();
				arrLog.Add("程序启动");
				arrLog.Add("磅秤料桶数量：" + BarrelNum.ToString());
				arrLog.Add("磅秤秤位数量：" + ScaleNum.ToString());
				Log.GetIns().WriteReadmeLog(arrLog);
				LoadDeviceXml.InitDevice();
				showButton(0);
				InitScaleQueue_ChannelNO();
				// FirstOrDefault gives null when no service or printer has this station's name;
				// the null check further down then skips all device wiring.
				deviceService = AutoScale.Business.Common.SystemClass.LoadDeviceXml.listDeviceServices.Where((AutoScale.Business.Common.SystemClass.DeviceService N) => N.Name == StationName).FirstOrDefault();
				printService = LoadDeviceXml.printBarcodes.Where((PrintBarcode sn) => sn.StationName == StationName).FirstOrDefault();
				printErrorService = LoadDeviceXml.printBarcodes.Where((PrintBarcode sn) => sn.StationName == StationName + "Error").FirstOrDefault();
				// Only when barcode creation is on and the factory code matches
				// Mtd.FactoryCode2DBarcode, ignoring case, does the printer use the
				// "MMicroScale012DBarcode" settings; otherwise it uses the station name.
				if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == Mtd.FactoryCode2DBarcode)
				{
					barcodePrinter = new BarcodePrint.Printer("MMicroScale012DBarcode");
				}
				else
				{
					barcodePrinter = new BarcodePrint.Printer(StationName);
				}
				// printErrorService is not part of this check, so wiring goes ahead even when no
				// "…Error" printer is configured.
				if (printService != null && deviceService != null)
			 {
				 FpSystemReady = new FatekProtocol();
				FpSystemReady.WriteSeriesDataComplete += this.FpSystemReady_WriteSeriesDataComplete;
				FpFoolProofing = new FatekProtocol();
				FpFoolProofing.WriteSeriesDataComplete += this.FpFoolProofing_WriteSeriesDataComplete;
				DownLoadReceiveGroup = new DeviceService.Device.Group();
				DownLoadReceiveGroup.Name = "DownLoadReceive";
				DownLoadReceiveGroup.listDevices = new List<DeviceService.Device.Device>();
				// Copies each configured address as a one-unit device with fixed length, step,
				// byte and type. The "DownLoadReceive" group must exist, because a null
				// FirstOrDefault would throw here and stop the setup.
				foreach (AutoScale.Business.Common.SystemClass.Device item in deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group n) => n.Name == "DownLoadReceive").FirstOrDefault().listDevices)
				{
					DownLoadReceiveGroup.listDevices.Add(new DeviceService.Device.Device
					{
						IO_Address = item.IO_Address,
						Length = 1,
						Step = 1,
						Byte = 0,
						DataType = 0,
						Title = item.Title
					});
				}
				// Port is stored as text and parsed here; a non-numeric port throws into the catch
				// below.
				H_DownLoad = new PLCRepuestHandshake(DownLoadReceiveGroup, "", deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
				H_DownLoad.DeviceActionComplete += this.H_DownLoad_DeviceActionComplete;
				H_DownLoad.RequestActionComplete += this.H_DownLoad_RequestActionComplete;
				H_DownLoad.ReceiveActionStart += this.H_DownLoad_ReceiveActionStart;
				H_DownLoad.ReceiveActionComplete += this.H_DownLoad_ReceiveActionComplete;
				FpDownLoad = new FatekProtocol();
				FpDownLoad.WriteSeriesDataComplete += this.FpDownLoad_WriteSeriesDataComplete;
				FpDownLoadSetValue = new FatekProtocol();
				// All seven download parameter writers share FpDownLoad_WriteSeriesDataComplete,
				// so that handler gets a callback from each of them.
				FpDownLoadSetValue.WriteSeriesDataComplete += this.FpDownLoad_WriteSeriesDataComplete;
				FpDownLoadSpeed2 = new FatekProtocol();
				FpDownLoadSpeed2.WriteSeriesDataComplete += this.FpDownLoad_WriteSeriesDataComplete;
				FpDownLoadSpeed3 = new FatekProtocol();
				FpDownLoadSpeed3.WriteSeriesDataComplete += this.FpDownLoad_WriteSeriesDataComplete;
				FpDownLoadInch = new FatekProtocol();
				FpDownLoadInch.WriteSeriesDataComplete += this.FpDownLoad_WriteSeriesDataComplete;
				FpDownLoadDrop = new FatekProtocol();
				FpDownLoadDrop.WriteSeriesDataComplete += this.FpDownLoad_WriteSeriesDataComplete;
				FpDownLoadOverproof = new FatekProtocol();
				FpDownLoadOverproof.WriteSeriesDataComplete += this.FpDownLoad_WriteSeriesDataComplete;
				FpDownLoadON = new FatekProtocol();
				FpDownLoadON.WriteMixedDataComplete += this.FpDownLoadON_WriteMixedDataComplete;
				FpDownLoadOFF = new FatekProtocol();
				FpDownLoadOFF.WriteMixedDataComplete += this.FpDownLoadOFF_WriteMixedDataComplete;
				FpUpLoad = new FatekProtocol();
				FpUpLoad.ReadMixedDataComplete += this.FpUpLoad_ReadMixedDataComplete;
				FpUpLoadON = new FatekProtocol();
				FpUpLoadON.WriteMixedDataComplete += this.FpUpLoadON_WriteMixedDataComplete;
				FpUpLoadOFF = new FatekProtocol();
				FpUpLoadOFF.WriteMixedDataComplete += this.FpUpLoadOFF_WriteMixedDataComplete;
				 // Needs an "Interaction" group holding a device titled "UploadHandshake"; if
				 // either is missing, the chained lookups throw.
				 UploadDevice = deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group g) => g.Name == "Interaction").FirstOrDefault().listDevices.Where((AutoScale.Business.Common.SystemClass.Device d) => d.Title == "UploadHandshake").FirstOrDefault();
				RNUploadDevice = new ReceiveNotify(UploadDevice, deviceService.IP, deviceService.Port, deviceService.StationNo, "0");
				RNUploadDevice.DeviceActionComplete += this.RNUploadDevice_DeviceActionComplete;
				FpNextFlag = new FatekProtocol();
				FpNextFlag.WriteSeriesDataComplete += this.FpNextFlag_WriteSeriesDataComplete;
				// Watches the download signal and its handshake point together, so one
				// DeviceChange handler sees both values.
				RMMDownloadSignal_Handshake = new ReadMoreMonitor(StationName, new string[2] { "DownloadSignal", "DownloadHandshake" });
				RMMDownloadSignal_Handshake.DeviceChange += this.RMMDownloadSignal_Handshake_DeviceChange;
				RMMUploadSignal_Handshake = new ReadMoreMonitor(StationName, new string[2] { "UploadSignal", "UploadHandshake" });
				RMMUploadSignal_Handshake.DeviceChange += this.RMMUploadSignal_Handshake_DeviceChange;
				FpPCRest = new FatekProtocol();
				FpPCRest.WriteSeriesDataComplete += this.FpPCRest_WriteSeriesDataComplete;
				FpPCUnRest = new FatekProtocol();
				FpPCUnRest.WriteSeriesDataComplete += this.FpPCUnRest_WriteSeriesDataComplete;
				FpRealTimeWeighing = new FatekProtocol();
				FpRealTimeWeighing.ReadSeriesDataComplete += this.FpRealTimeWeighing_ReadSeriesDataComplete;
				FpRealTimeMeasurement = new FatekProtocol();
			 FpRealTimeMeasurement.ReadSeriesDataComplete += this.FpRealTimeMeasurement_ReadSeriesDataComplete;
				FpConnectionStatus = new FatekProtocol();
				FpConnectionStatus.LoopBackComplete += this.FpConnectionStatus_LoopBackComplete;
				FpAlarm = new FatekProtocol();
				FpAlarm.ReadSeriesDataComplete += this.FpAlarm_ReadSeriesDataComplete;
				FpAutoManual = new FatekProtocol();
				FpAutoManual.WriteSeriesDataComplete += this.FpAutoManual_WriteSeriesDataComplete;
				FpPCAlarmON = new FatekProtocol();
				FpPCAlarmON.WriteSeriesDataComplete += this.FpPCAlarmON_WriteSeriesDataComplete;
				FpPCAlarmOFF = new FatekProtocol();
				FpPCAlarmOFF.WriteSeriesDataComplete += this.FpPCAlarmOFF_WriteSeriesDataComplete;
				// The startup, reset and formula-update notifiers wrap their whole configured
				// groups; DeviceAction on each acts on all devices in its group.
				StartupGroup = deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group g) => g.Name == "DeviceStartup").FirstOrDefault();
				MNStartup = new MasterNotify(StartupGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
				MNStartup.DeviceActionComplete += this.MNStartup_DeviceActionComplete;
				ResetGroup = deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group g) => g.Name == "DeviceReset").FirstOrDefault();
				MNReset = new MasterNotify(ResetGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
				MNReset.DeviceActionComplete += this.MNReset_DeviceActionComplete;
				FpSystemReset = new FatekProtocol();
				FpSystemReset.WriteMixedDataComplete += this.FpSystemReset_WriteMixedDataComplete;
				FormulaUptGroup = deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group g) => g.Name == "FormulaUpt").FirstOrDefault();
				MNFormulaUpt = new MasterNotify(FormulaUptGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
				MNFormulaUpt.DeviceActionComplete += this.MNFormulaUpt_DeviceActionComplete;
				// Like the download writers, the six formula-update writers share one completion
				// handler.
				FpFormulaUptSpeed2 = new FatekProtocol();
				FpFormulaUptSpeed2.WriteSeriesDataComplete += this.FpFormulaUpt_WriteSeriesDataComplete;
				FpFormulaUptSpeed3 = new FatekProtocol();
				FpFormulaUptSpeed3.WriteSeriesDataComplete += this.FpFormulaUpt_WriteSeriesDataComplete;
				FpFormulaUptInch = new FatekProtocol();
				FpFormulaUptInch.WriteSeriesDataComplete += this.FpFormulaUpt_WriteSeriesDataComplete;
				FpFormulaUptDrop = new FatekProtocol();
				FpFormulaUptDrop.WriteSeriesDataComplete += this.FpFormulaUpt_WriteSeriesDataComplete;
				FpFormulaUptOverproof = new FatekProtocol();
				FpFormulaUptOverproof.WriteSeriesDataComplete += this.FpFormulaUpt_WriteSeriesDataComplete;
				FpFormulaScaleFlag = new FatekProtocol();
				FpFormulaScaleFlag.WriteSeriesDataComplete += this.FpFormulaUpt_WriteSeriesDataComplete;
				FpPauseON = new FatekProtocol();
				FpPauseON.WriteSeriesDataComplete += this.FpPauseON_WriteSeriesDataComplete;
				FpPauseOFF = new FatekProtocol();
				FpPauseOFF.WriteSeriesDataComplete += this.FpPauseOFF_WriteSeriesDataComplete;
				// The four calls run in order on a single task, so each starts only after the one
				// before it returns.
				Task task = new Task(delegate
				{
					TestPLCState();
					GetRealTimeWeighing();
					GetRealTimeMeasurement();
					GetRealTimeAlarm();
				});
				task.Start();
				// The five initial writes each run on their own task, at the same time and in no
				// fixed order. The constructor does not wait for them, and its catch does not see
				// exceptions thrown inside them.
				Task task2 = new Task(delegate
				{
					WriteFpDownLoadOFF();
				});
				task2.Start();
				Task task3 = new Task(delegate
				{
					WriteFpUpLoadOFF();
				});
				task3.Start();
				Task task4 = new Task(delegate
				{
					WriteSysteReady("0");
				});
				task4.Start();
				Task task5 = new Task(delegate
				{
					// Sends "1" or "0" depending on the FoolProofing setting.
					FoolProofing(SysteSetting.FoolProofing ? "1" : "0");
				});
				task5.Start();
				Task task6 = new Task(delegate
				{
					FpPCRestON();
				});
				task6.Start();
				// The constructor starts in this metering mode; a completed system reset switches
				// it to MeteringDefault.
				meteringControl = MeteringControl.DifferentMeasurementInBarrel;
				ard = new AbnormalRepairData();
				ard.RepairComplete += ard_RepairComplete;
				ard.SaveComplete += ard_SaveComplete;
				AbnormalReceiveGroup = new DeviceService.Device.Group();
				AbnormalReceiveGroup.Name = "AbnormalReceive";
				AbnormalReceiveGroup.listDevices = new List<DeviceService.Device.Device>();
				// Same address copying as DownLoadReceive, and the "AbnormalReceive" group must
				// also exist.
				foreach (AutoScale.Business.Common.SystemClass.Device item2 in deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group n) => n.Name == "AbnormalReceive").FirstOrDefault().listDevices)
				{
					AbnormalReceiveGroup.listDevices.Add(new DeviceService.Device.Device
					{
						IO_Address = item2.IO_Address,
						Length = 1,
						Step = 1,
						Byte = 0,
						DataType = 0,
						Title = item2.Title
					});
				}
				H_Abnormal = new PLCRepuestHandshake(AbnormalReceiveGroup, "", deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
				H_Abnormal.DeviceActionComplete += this.H_Abnormal_DeviceActionComplete;
				H_Abnormal.RequestActionComplete += this.H_Abnormal_RequestActionComplete;
				H_Abnormal.ReceiveActionStart += this.H_Abnormal_ReceiveActionStart;
				H_Abnormal.ReceiveActionComplete += this.H_Abnormal_ReceiveActionComplete;
				RepairReceiveGroup = new DeviceService.Device.Group();
				RepairReceiveGroup.Name = "RepairReceive";
				RepairReceiveGroup.listDevices = new List<DeviceService.Device.Device>();
				foreach (AutoScale.Business.Common.SystemClass.Device item3 in deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group n) => n.Name == "RepairReceive").FirstOrDefault().listDevices)
				{
					RepairReceiveGroup.listDevices.Add(new DeviceService.Device.Device
					{
						IO_Address = item3.IO_Address,
						Length = 1,
						Step = 1,
						Byte = 0,
						DataType = 0,
						Title = item3.Title
					});
				}
				// Uses PCRequestHandshake, unlike the PLCRepuestHandshake used for the download
				// and abnormal groups.
				H_Repair = new DeviceService.Handshake.PCRequestHandshake(RepairReceiveGroup, "", deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
				H_Repair.DeviceActionComplete += this.H_Repair_DeviceActionComplete;
				// Runs last so that H_Repair and the other handshakes exist before repair mode is
				// switched on.
				if (SysteSetting.RepairState)
				{
					SysteSetting_RepairStateChange(true);
				}
			 }
			}
			catch (Exception ex)
			{
				Log.GetIns().WriteErrorLog(ex);
			}
		}

		private void RMPLCRUNNING_DeviceChange(string PointAddress, string PointValue)
		{
		}

		private void StartupRun()
		{
			try
			{
				// MNStartup is null when constructor setup stopped early; the call then does
				// nothing, not even logging.
				if (MNStartup != null)
				{
					arrLog = new ArrayList();
					arrLog.Add("设备启动讯号");
					Log.GetIns().WriteReadmeLog(arrLog);
					MNStartup.DeviceAction();
				}
			}
			catch (Exception ex)
			{
				Log.GetIns().WriteErrorLog(ex);
			}
		}

		/// <summary>
		/// Completion of the startup DeviceAction; the running state changes only here, not when
		/// StartupRun sends the signal.
		/// </summary>
		private void MNStartup_DeviceActionComplete(string ActionEventArgs)
		{
			try
			{
				arrLog = new ArrayList();
				arrLog.Add("设备启动Complete");
				Log.GetIns().WriteReadmeLog(arrLog);
				// Dispatcher.Invoke runs the assignment on btnStart's UI thread and blocks this
				// callback until it finishes.
				btnStart.Dispatcher.Invoke(new Action(delegate
				{
					MState = StateMachine.RUNNING;
				}));
			}
			catch (Exception ex)
			{
				Log.GetIns().WriteErrorLog(ex);
			}
		}

		public void PCRest()
		{
			// Reset requests are dropped silently while the station is in the Error state.
			if (RunningState != StateMachine.Error)
			{
				arrLog = new ArrayList();
				arrLog.Add("PC 点击 复归信号");
				Log.GetIns().WriteReadmeLog(arrLog);
				SystemReset();
			}
		}

		/// <summary>
		/// Blocks its caller for up to about 3 seconds while it waits for the write
		/// acknowledgement, so a caller on the UI thread freezes for that time.
		/// </summary>
		public void SystemReset()
		{
			try
			{
				// Cleared before the write so that the completion callback is the only thing that
				// can end the wait early.
				isSystemReset = false;
				AutoScale.Business.Common.SystemClass.Group group = deviceService.listGroups.Where((AutoScale.Business.Common.SystemClass.Group g) => g.Name == "SystemReset").FirstOrDefault();
				// One row per device, holding its address and "0"; three devices give
				// {{a1,"0"},{a2,"0"},{a3,"0"}}, written as contacts. A missing "SystemReset" group
				// throws here, and then no retry happens.
				string[,] array = new string[group.listDevices.Count, 2];
				for (int i = 0; i < group.listDevices.Count; i++)
				{
					array[i, 0] = group.listDevices[i].IO_Address;
					array[i, 1] = "0";
				}
				FpSystemReset.WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.WRITE_CONTACT, array);
				using (Task task = new Task(delegate
					{
						int num = 0;
						// Polls every 100 ms while num runs from 0 to 29, so the wait ends after
						// about 3 seconds or as soon as the callback sets the flag.
						while (num * 100 < 3000)
						{
							if (!isSystemReset)
							{
								Thread.Sleep(100);
								num++;
								continue;
							}
							break;
						}
					}))
				{
					task.Start();
					task.Wait();
				}
				// With no acknowledgement, SystemReset is called again on a background thread,
				// which clears the flag and writes again. Retries go on every ~3 seconds until a
				// write completes or an exception ends the chain.
				if (!isSystemReset)
				{
					using (BackgroundWorker backgroundWorker = new BackgroundWorker())
					{
						backgroundWorker.DoWork += delegate
						{
							SystemReset();
						};
						backgroundWorker.RunWorkerCompleted += delegate
						{
							backgroundWorker.Dispose();
						};
						backgroundWorker.RunWorkerAsync();
					}
				}
			}
			catch (Exception ex)
			{
				Log.GetIns().WriteErrorLog(ex);
			}
		}

		/// <summary>
		/// Completion of the reset contact write; it runs whether or not SystemReset is still
		/// waiting.
		/// </summary>
		private void FpSystemReset_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
		{
			try
			{
				// Set first so that the waiting SystemReset sees success even if a later step here
				// throws and is only logged.
				isSystemReset = true;
				MachineRealTime.Ready = false;
				// Reloads device configuration and rebuilds the scale queue, then clears pending
				// work commands and the current work order before the queue is refreshed.
				LoadDeviceXml.InitDevice();
				UpdateRestWorkOrderNo();
				InitScaleQueue_ChannelNO();
				listWorkCommandModels.Clear();
				meteringControl = MeteringControl.MeteringDefault;
				SRealTimeValue.CurrentWorkOrderNo = "";
				UpdateQueue();
				// Only after local state is cleared does the device get the "DeviceReset" signal;
				// its completion goes to MNReset_DeviceActionComplete.
				ResetRun();
			}
			catch (Exception ex)
			{
				Log.GetIns().WriteErrorLog(ex);
			}
		}

		private void ResetRun()
		{
			try
			{
				// MNReset is null when constructor setup stopped early, and the reset signal is
				// then skipped without logging.
				if (MNReset != null)
				{
					arrLog = new ArrayList();
					arrLog.Add("设备重启讯号");
					Log.GetIns().WriteReadmeLog(arrLog);
					MNReset.DeviceAction();
				}
			}
			catch (Exception ex)
			{
				Log.GetIns().WriteErrorLog(ex);
			}
		}
	}
}
