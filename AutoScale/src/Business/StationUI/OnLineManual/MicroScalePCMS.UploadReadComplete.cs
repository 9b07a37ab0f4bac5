/*
 * Handles one upload read from the weighing device. Each returned register value is scaled and
 * passed to GetWeighingValue for its weighing position. The oldest slot is then taken from
 * qScaleSchedulingModels and turned into a completion record with a barcode, per-line error flags,
 * printed labels and a stored weighing record. After that, a new idle slot is queued and the
 * shared meteringControl state is advanced from listWorkCommandModels: next batch, formula reload,
 * empty barrel or end of metering. The isWeighingData flag, the slot queue, the work command list
 * and the RealTimeValueMS lists are shared with the rest of the control, and UploadDeviceRun is
 * called last.
 */
using AutoScale.BarcodePrint;
using AutoScale.Business.Common.SystemClass;
using AutoScale.Business.PropertyUI;
using AutoScale.Email;
using AutoScale.Model;
using Common;
using DataBackupRestore;
using DBDataClear;
using DeviceService;
using EncryptDogCancel;
using Microsoft.Reporting.WinForms;
using ModbusInterface;
using OPC.MicroScale;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using ThreadingTimer = System.Threading.Timer;
using OnLineManualScaleType = CustomScale.Business.Common.SystemManage.SystemEnum.OnLineManualScaleTypeEnum;

namespace AutoScale.Business.StationUI.OnLineManual
{
	public partial class MicroScalePCMS : UserControl
	{
		/// <summary>
		/// Handles a completed mixed read, where pointValue maps register keys to raw values. All
		/// work runs inside one outer try. Any exception is logged under AutoScaleLog and ends this
		/// reply, skipping the queue refresh and UploadDeviceRun; this includes Dequeue on an empty
		/// queue.
		/// </summary>
		private void FpUpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
		{
			try
			{
				// Raw readings are divided by 1 when MeterDigits is 3, and by 10 otherwise. For
				// example, a converted value of 1234 stays 1234 with three digits and becomes
				// 123.4 in any other case.
				int meterDivisor = ((global::Common.Mtd.MeterDigits == 3) ? 1 : 10);
				// A failed read (no values) does not end the wait in GetWeighingData, so the read
				// is retried. Once one reply has been handled, a late reply to the same upload (the
				// wait timed out and read again) is dropped, so the batch is not closed twice.
				if (this.isWeighingData || pointValue.Count == 0) return;
				// Set before any processing, so a later reply for the same upload returns at the
				// check above. This method never clears the flag.
				this.isWeighingData = true;
				// Fresh log buffer for this reply. It collects queue, batch and next-state lines
				// and is written under Debug near the end.
				this.arrLog = new ArrayList();
				// The nested comparisons below map keys in pairs onto ScaleIndex. DD02300 and
				// DD02302 go to positions 1 and 2 with ScaleIndex[0], DD02304 and DD02306 to
				// positions 3 and 4 with ScaleIndex[1], and so on up to DD02336 and DD02338 at
				// positions 19 and 20 with ScaleIndex[9]. A null key or any other key is ignored.
				foreach (string key in pointValue.Keys)
				{
					decimal ks_value = default(decimal);
					if (key != null)
					{
						if (!(key == "DD02300"))
						{
							if (!(key == "DD02302"))
							{
								if (!(key == "DD02304"))
								{
									if (!(key == "DD02306"))
									{
										if (!(key == "DD02308"))
										{
											if (!(key == "DD02310"))
											{
												if (!(key == "DD02312"))
												{
													if (!(key == "DD02314"))
													{
														if (!(key == "DD02316"))
														{
															if (!(key == "DD02318"))
															{
																if (!(key == "DD02320"))
																{
																	if (!(key == "DD02322"))
																	{
																		if (!(key == "DD02324"))
																		{
																			if (!(key == "DD02326"))
																			{
																				if (!(key == "DD02328"))
																				{
																					if (!(key == "DD02330"))
																					{
																						if (!(key == "DD02332"))
																						{
																							if (!(key == "DD02334"))
																							{
																								if (!(key == "DD02336"))
																								{
																									if (key == "DD02338")
																									{
																										// Every branch first checks that ScaleIndex has
																										// enough entries for the index it reads. A station
																										// configured with fewer scales therefore ignores the
																										// higher keys instead of indexing past the end.
																										if (Enumerable.Count<int>(ScaleIndex) > 9)
																										{
																											// The raw string goes through Convert16To10 and is
																											// divided by meterDivisor. The result is passed on
																											// with its position number and its "NO.xx" label.
																											int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																											ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																											this.GetWeighingValue(20, ScaleIndex[9], "NO.20", ks_value);
																										}
																									}
																								}
																								else if (Enumerable.Count<int>(ScaleIndex) > 9)
																								{
																									int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																									ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																									this.GetWeighingValue(19, ScaleIndex[9], "NO.19", ks_value);
																								}
																							}
																							else if (Enumerable.Count<int>(ScaleIndex) > 8)
																							{
																								int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																								ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																								this.GetWeighingValue(18, ScaleIndex[8], "NO.18", ks_value);
																							}
																						}
																						else if (Enumerable.Count<int>(ScaleIndex) > 8)
																						{
																							int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																							ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																							this.GetWeighingValue(17, ScaleIndex[8], "NO.17", ks_value);
																						}
																					}
																					else if (Enumerable.Count<int>(ScaleIndex) > 7)
																					{
																						int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																						ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																						this.GetWeighingValue(16, ScaleIndex[7], "NO.16", ks_value);
																					}
																				}
																				else if (Enumerable.Count<int>(ScaleIndex) > 7)
																				{
																					int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																					ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																					this.GetWeighingValue(15, ScaleIndex[7], "NO.15", ks_value);
																				}
																			}
																			else if (Enumerable.Count<int>(ScaleIndex) > 6)
																			{
																				int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																				ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																				this.GetWeighingValue(14, ScaleIndex[6], "NO.14", ks_value);
																			}
																		}
																		else if (Enumerable.Count<int>(ScaleIndex) > 6)
																		{
																			int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																			ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																			this.GetWeighingValue(13, ScaleIndex[6], "NO.13", ks_value);
																		}
																	}
																	else if (Enumerable.Count<int>(ScaleIndex) > 5)
																	{
																		int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																		ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																		this.GetWeighingValue(12, ScaleIndex[5], "NO.12", ks_value);
																	}
																}
																else if (Enumerable.Count<int>(ScaleIndex) > 5)
																{
																	int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																	ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																	this.GetWeighingValue(11, ScaleIndex[5], "NO.11", ks_value);
																}
															}
															else if (Enumerable.Count<int>(ScaleIndex) > 4)
															{
																int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
																ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
																this.GetWeighingValue(10, ScaleIndex[4], "NO.10", ks_value);
															}
														}
														else if (Enumerable.Count<int>(ScaleIndex) > 4)
														{
															int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
															ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
															this.GetWeighingValue(9, ScaleIndex[4], "NO.09", ks_value);
														}
													}
													else if (Enumerable.Count<int>(ScaleIndex) > 3)
													{
														int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
														ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
														this.GetWeighingValue(8, ScaleIndex[3], "NO.08", ks_value);
													}
												}
												else if (Enumerable.Count<int>(ScaleIndex) > 3)
												{
													int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
													ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
													this.GetWeighingValue(7, ScaleIndex[3], "NO.07", ks_value);
												}
											}
											else if (Enumerable.Count<int>(ScaleIndex) > 2)
											{
												int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
												ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
												this.GetWeighingValue(6, ScaleIndex[2], "NO.06", ks_value);
											}
										}
										else if (Enumerable.Count<int>(ScaleIndex) > 2)
										{
											int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
											ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
											this.GetWeighingValue(5, ScaleIndex[2], "NO.05", ks_value);
										}
									}
									else if (Enumerable.Count<int>(ScaleIndex) > 1)
									{
										int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
										ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
										this.GetWeighingValue(4, ScaleIndex[1], "NO.04", ks_value);
									}
								}
								else if (Enumerable.Count<int>(ScaleIndex) > 1)
								{
									int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
									ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
									this.GetWeighingValue(3, ScaleIndex[1], "NO.03", ks_value);
								}
							}
							else if (Enumerable.Count<int>(ScaleIndex) > 0)
							{
								int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
								ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
								this.GetWeighingValue(2, ScaleIndex[0], "NO.02", ks_value);
							}
						}
						else if (Enumerable.Count<int>(ScaleIndex) > 0)
						{
							// Positions 1 and 2 share ScaleIndex[0]; each ScaleIndex entry serves
							// two consecutive positions in the same way.
							int rawValue = global::Common.Function.GetIns().Convert16To10(pointValue[key]);
							ks_value = decimal.Parse(rawValue.ToString()) / meterDivisor;
							this.GetWeighingValue(1, ScaleIndex[0], "NO.01", ks_value);
						}
					}
				}
				// The queue size is logged before Dequeue, so it includes the slot about to be
				// removed.
				this.arrLog.Add(StationName + "队列总数：" + qScaleSchedulingModels.Count);
				this.arrLog.Add(StationName + "*************************** ");
				// The oldest slot is the one this upload reports on. The empty idle slot enqueued
				// further down keeps the queue length unchanged across a reply.
				ScaleSchedulingNotify scaleSchedulingNotify = qScaleSchedulingModels.Dequeue();
				// Only slots marked as weighing produce records. Idle or empty-barrel slots skip
				// straight to the queue refresh and state update.
				if (scaleSchedulingNotify.isWeighing)
				{
					this.arrLog.Add("WorkCommandID     " + scaleSchedulingNotify.WorkOrderNo);
					this.arrLog.Add("Batch     " + scaleSchedulingNotify.CurrentBatch);
					if (scaleSchedulingNotify.listFormulaModels != null)
					{
						foreach (FormulaModel item in scaleSchedulingNotify.listFormulaModels)
						{
							this.arrLog.Add(item.ChannelNo + "   " + item.WeighingValue);
						}
					}
					// A weighed slot with a work order number builds and stores the record. One
					// with an empty number only clears the recent weighing error list, in the else
					// at the end.
					if (scaleSchedulingNotify.WorkOrderNo != "")
					{
						try
						{
							// Called before the record is built. The isOutsideWeighing field read
							// further down decides whether the normal label is printed and which
							// completion call stores the batch.
							this.IsOutsideWeighing(scaleSchedulingNotify);
							WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel = new WorkOrderCompletionBarcodeModel();
							workOrderCompletionBarcodeModel.listWeighingRecordModels = new List<WeighingRecordModel>();
							workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels = new List<WeighingRecordModel>();
							workOrderCompletionBarcodeModel.ProductNo = scaleSchedulingNotify.ProductNo;
							workOrderCompletionBarcodeModel.WorkOrderNo = scaleSchedulingNotify.WorkOrderNo;
							workOrderCompletionBarcodeModel.Batch = scaleSchedulingNotify.CurrentBatch;
							workOrderCompletionBarcodeModel.FinishBatch = scaleSchedulingNotify.Batch;
							workOrderCompletionBarcodeModel.OperatorID = global::UserAuthority.Common.Mtd.UserName;
							if (SysteSetting.MESExist)
							{
								// Default barcode: work order, machine ID and the batch padded to
								// four digits, so batch 7 ends in "0007".
								workOrderCompletionBarcodeModel.Barcode = scaleSchedulingNotify.WorkOrderNo + SysteSetting.MachineID + scaleSchedulingNotify.CurrentBatch.ToString("0000");
								try
								{
									// With MES present, the barcode from GetBarcode replaces the
									// default. If that call throws, the error is logged and the
									// default built just above is kept.
									workOrderCompletionBarcodeModel.Barcode = this.b_WeighingRecord.GetBarcode(SysteSetting.BU_Code + SysteSetting.MachineID, "AWS_" + SysteSetting.MachineID);
								}
								catch (Exception ex)
								{
									global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ControlBusiness);
								}
							}
							else
							{
								workOrderCompletionBarcodeModel.Barcode = scaleSchedulingNotify.WorkOrderNo + SysteSetting.MachineID + scaleSchedulingNotify.CurrentBatch.ToString("0000");
							}
							// Scale types whose enum value is at or below VirtualManualScale
							// record outside formula lines as weighed exactly at their set value,
							// with no error. These go into listOutsideWeighingRecordModels and
							// feed the label weight on the alarm-free paths.
							if (Convert.ToInt32(SysteSetting.OnLineManualScaleType) <= (int)OnLineManualScaleType.VirtualManualScale)
							{
								if (scaleSchedulingNotify.listOutsideFormulaModels != null && scaleSchedulingNotify.listOutsideFormulaModels.Count > 0)
								{
									WeighingRecordModel item = new WeighingRecordModel();
									foreach (FormulaModel formulaModel in scaleSchedulingNotify.listOutsideFormulaModels)
									{
										item = new WeighingRecordModel();
										item.Batch = scaleSchedulingNotify.CurrentBatch;
										item.MaterialNo = formulaModel.MaterialNo;
										item.MaterialName = formulaModel.MaterialName;
										item.ChannelNo = formulaModel.ChannelNo;
										item.SetValue = formulaModel.SetValue;
										item.WeighingValue = formulaModel.SetValue;
										item.IsError = 0;
										item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
										workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Add(item);
									}
								}
							}
							// labelWeight stays 0 when listFormulaModels is null. In that case no
							// label is printed and an empty record list is stored.
							double labelWeight = 0d;
							if (scaleSchedulingNotify.listFormulaModels != null)
							{
								WeighingRecordModel item = new WeighingRecordModel();
								// The path is chosen by the slot's alarms. It may have none, at
								// least one of type 2, 3 or 5, or only other types; the last case
								// is handled exactly like no alarm.
								if (scaleSchedulingNotify.listAlarmInformationModels == null || scaleSchedulingNotify.listAlarmInformationModels.Count == 0)
								{
									workOrderCompletionBarcodeModel.AlarmType = 0;
									foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
									{
										// Only lines that actually received weight are recorded.
										// Measured values are stored divided by 1000, and the
										// label weight below multiplies them back.
										if (formulaModel.WeighingValue > 0m)
										{
											item = new WeighingRecordModel();
											item.Batch = scaleSchedulingNotify.CurrentBatch;
											item.MaterialNo = formulaModel.MaterialNo;
											item.MaterialName = formulaModel.MaterialName;
											item.ChannelNo = formulaModel.ChannelNo;
											item.SetValue = formulaModel.SetValue;
											item.WeighingValue = formulaModel.WeighingValue / 1000m;
											item.IsError = 0;
											item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
											workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
										}
									}
									// The correct barcode is published only on the alarm-free
									// paths. The alarm paths clear it after printing.
									RealTimeValueMS.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
									// Label weight is the measured sum times 1000 plus the outside
									// set values times 1000. For example, stored values 1.5 and
									// 2.5 with one outside set value of 0.2 give 4000 + 200 =
									// 4200.
									labelWeight = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels?.Sum((WeighingRecordModel w) => w.WeighingValue) * new decimal(1000) ?? decimal.Zero) + ((workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count <= 0) ? decimal.Zero : (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum((WeighingRecordModel st) => st.SetValue) * new decimal(1000))));
									// The normal label is skipped for outside weighing and when no
									// printer is configured.
									if (!this.isOutsideWeighing && this.barcodePrinter != null)
									{
										this.barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, labelWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
									}
								}
								else if (scaleSchedulingNotify.listAlarmInformationModels.Where((AlarmInformationModel at) => at.AlarmType == 2 || at.AlarmType == 3 || at.AlarmType == 5).Count() > 0)
								{
									// Alarm types are tried in the order 2, then 3, then 5. The
									// first alarm of the chosen type supplies alarmChannelSort.
									// FirstOrDefault cannot return null there, because a matching
									// alarm was just counted.
									int alarmChannelSort = 0;
									if (scaleSchedulingNotify.listAlarmInformationModels.Where((AlarmInformationModel at) => at.AlarmType == 2).Count() > 0)
									{
										// A type 2 alarm is stored as AlarmType 1.
										workOrderCompletionBarcodeModel.AlarmType = 1;
										alarmChannelSort = scaleSchedulingNotify.listAlarmInformationModels.Where((AlarmInformationModel at) => at.AlarmType == 2).FirstOrDefault()
											.ChannelNo_Sort;
										if (scaleSchedulingNotify.listFormulaModels != null)
										{
											foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
											{
												if (formulaModel.SetValue > 0m)
												{
													item = new WeighingRecordModel();
													item.Batch = scaleSchedulingNotify.CurrentBatch;
													item.MaterialNo = formulaModel.MaterialNo;
													item.MaterialName = formulaModel.MaterialName;
													item.ChannelNo = formulaModel.ChannelNo;
													item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
													item.SetValue = formulaModel.SetValue;
													// Lines before the alarm line keep measured values
													// with flag 0, and the alarm line keeps its measured
													// value with flag 1. Later lines are filled with set
													// values and flag 2. With an alarm at sort 3: sorts
													// 1 and 2 get 0, sort 3 gets 1, and sort 4 and up
													// get 2. Lines with no positive set value are left
													// out.
													if (formulaModel.ChannelNo_Sort > alarmChannelSort)
													{
														item.WeighingValue = formulaModel.SetValue;
														item.IsError = 2;
														item.PrintError = 2;
													}
													else if (formulaModel.ChannelNo_Sort == alarmChannelSort)
													{
														item.WeighingValue = formulaModel.WeighingValue / 1000m;
														item.IsError = 1;
														item.PrintError = 1;
													}
													else
													{
														item.WeighingValue = formulaModel.WeighingValue / 1000m;
														item.IsError = 0;
														item.PrintError = 0;
													}
													workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
												}
											}
										}
										// On alarm paths, outside lines go into the main record
										// list rather than listOutsideWeighingRecordModels. Each
										// is stored at its set value with flag 2.
										if (scaleSchedulingNotify.listOutsideFormulaModels != null)
										{
											foreach (FormulaModel formulaModel in scaleSchedulingNotify.listOutsideFormulaModels)
											{
												if (formulaModel.SetValue > 0m)
												{
													item = new WeighingRecordModel();
													item.Batch = scaleSchedulingNotify.CurrentBatch;
													item.MaterialNo = formulaModel.MaterialNo;
													item.MaterialName = formulaModel.MaterialName;
													item.ChannelNo = formulaModel.ChannelNo;
													item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
													item.SetValue = formulaModel.SetValue;
													item.WeighingValue = formulaModel.SetValue;
													item.IsError = 2;
													item.PrintError = 2;
													workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
												}
											}
										}
										// listWeighingErrorNotifys holds at most three entries.
										// The oldest is removed before the new one is added, so a
										// fourth alarm batch drops the first.
										if (RealTimeValueMS.listWeighingErrorNotifys.Count >= 3)
										{
											RealTimeValueMS.listWeighingErrorNotifys.RemoveAt(0);
										}
										RealTimeValueMS.listWeighingErrorNotifys.Add(new WeighingErrorNotify
										{
											ErrorBarcode = workOrderCompletionBarcodeModel.Barcode,
											Batch = workOrderCompletionBarcodeModel.Batch
										});
										// On alarm paths the label weight is the sum of set values
										// times 1000 over every recorded line, outside lines
										// included, not the measured weights.
										labelWeight = (double)(workOrderCompletionBarcodeModel.listWeighingRecordModels?.Sum((WeighingRecordModel w) => w.SetValue) * new decimal(1000) ?? decimal.Zero);
										// Names the alarm line in brackets, for example "[3]" for
										// sort 3.
										workOrderCompletionBarcodeModel.AlarmStation = $"[{alarmChannelSort}]";
										if (this.barcodePrinter != null)
										{
											this.barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, labelWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
											// Both the normal and the error label are printed on
											// alarm paths, whether or not this is outside
											// weighing, as long as a printer exists.
											this.barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
										}
									}
									else if (scaleSchedulingNotify.listAlarmInformationModels.Where((AlarmInformationModel at) => at.AlarmType == 3).Count() > 0)
									{
										// A type 3 alarm is stored as AlarmType 2. Its flags cover
										// a window based on twice the alarm sort rather than the
										// alarm sort itself.
										workOrderCompletionBarcodeModel.AlarmType = 2;
										alarmChannelSort = scaleSchedulingNotify.listAlarmInformationModels.Where((AlarmInformationModel at) => at.AlarmType == 3).FirstOrDefault()
											.ChannelNo_Sort;
										// Lines are walked from the highest sort down, so the line
										// at 2a-2 is handled before the one at 2a-3. The
										// PrintError 1 check further down relies on that order.
										// The null check on listFormulaModels above covers this
										// loop.
										foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels.OrderByDescending((FormulaModel cns) => cns.ChannelNo_Sort))
										{
											if (formulaModel.SetValue > 0m)
											{
												item = new WeighingRecordModel();
												item.Batch = scaleSchedulingNotify.CurrentBatch;
												item.MaterialNo = formulaModel.MaterialNo;
												item.MaterialName = formulaModel.MaterialName;
												item.ChannelNo = formulaModel.ChannelNo;
												item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
												item.SetValue = formulaModel.SetValue;
												// With a as the alarm sort: sorts above 2a-2 get set
												// values and flag 2, sorts at or below 2a-4 keep
												// measured values and flag 0, and sort 2a-2 gets
												// flag 1 and appends "[2a-3][2a-2]". With a = 3,
												// sorts 5 and up get 2, sort 4 gets 1 and adds
												// "[3][4]", and sorts 1 and 2 are fine.
												if (formulaModel.ChannelNo_Sort > 2 * alarmChannelSort - 2)
												{
													item.WeighingValue = formulaModel.SetValue;
													item.IsError = 2;
													item.PrintError = 2;
												}
												else if (formulaModel.ChannelNo_Sort <= 2 * alarmChannelSort - 4)
												{
													item.WeighingValue = formulaModel.WeighingValue / 1000m;
													item.IsError = 0;
													item.PrintError = 0;
												}
												else if (formulaModel.ChannelNo_Sort == 2 * alarmChannelSort - 2)
												{
													item.WeighingValue = formulaModel.WeighingValue / 1000m;
													item.IsError = 1;
													item.PrintError = 1;
													workOrderCompletionBarcodeModel.AlarmStation += $"[{formulaModel.ChannelNo_Sort - 1}][{formulaModel.ChannelNo_Sort}]";
												}
												else if (workOrderCompletionBarcodeModel.listWeighingRecordModels.Where((WeighingRecordModel pe) => pe.PrintError == 1).Count() > 0)
												{
													// Only sort 2a-3 reaches here, and only after the
													// line at 2a-2 was already flagged 1. In that case
													// this line counts as fine.
													item.WeighingValue = formulaModel.WeighingValue / 1000m;
													item.IsError = 0;
													item.PrintError = 0;
												}
												else
												{
													// Sort 2a-3 with no line already flagged takes the
													// flag itself and names the same pair of stations.
													// With a = 3 and no sort 4 line, sort 3 gets flag 1
													// and "[3][4]".
													item.WeighingValue = formulaModel.WeighingValue / 1000m;
													item.IsError = 1;
													item.PrintError = 1;
													workOrderCompletionBarcodeModel.AlarmStation += $"[{formulaModel.ChannelNo_Sort}][{formulaModel.ChannelNo_Sort + 1}]";
												}
												workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
											}
										}
										if (scaleSchedulingNotify.listOutsideFormulaModels != null)
										{
											foreach (FormulaModel formulaModel in scaleSchedulingNotify.listOutsideFormulaModels)
											{
												if (formulaModel.SetValue > 0m)
												{
													item = new WeighingRecordModel();
													item.Batch = scaleSchedulingNotify.CurrentBatch;
													item.MaterialNo = formulaModel.MaterialNo;
													item.MaterialName = formulaModel.MaterialName;
													item.ChannelNo = formulaModel.ChannelNo;
													item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
													item.SetValue = formulaModel.SetValue;
													item.WeighingValue = formulaModel.SetValue;
													item.IsError = 2;
													item.PrintError = 2;
													workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
												}
											}
										}
										if (RealTimeValueMS.listWeighingErrorNotifys.Count >= 3)
										{
											RealTimeValueMS.listWeighingErrorNotifys.RemoveAt(0);
										}
										RealTimeValueMS.listWeighingErrorNotifys.Add(new WeighingErrorNotify
										{
											ErrorBarcode = workOrderCompletionBarcodeModel.Barcode,
											Batch = workOrderCompletionBarcodeModel.Batch
										});
										// The label weight is the set-value sum, as on the type 2
										// path.
										labelWeight = (double)(workOrderCompletionBarcodeModel.listWeighingRecordModels?.Sum((WeighingRecordModel w) => w.SetValue) * new decimal(1000) ?? decimal.Zero);
										if (this.barcodePrinter != null)
										{
											this.barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, labelWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
											this.barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
										}
									}
									else
									{
										// A type 5 alarm keeps AlarmType 0 but still flags lines.
										// Sorts at or above 2a-1 get set values and flag 2, and
										// lower sorts keep measured values. With a = 3, sorts 5
										// and up are flagged.
										workOrderCompletionBarcodeModel.AlarmType = 0;
										alarmChannelSort = scaleSchedulingNotify.listAlarmInformationModels.Where((AlarmInformationModel at) => at.AlarmType == 5).FirstOrDefault()
											.ChannelNo_Sort;
										foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
										{
											if (formulaModel.SetValue > 0m)
											{
												item = new WeighingRecordModel();
												item.Batch = scaleSchedulingNotify.CurrentBatch;
												item.MaterialNo = formulaModel.MaterialNo;
												item.MaterialName = formulaModel.MaterialName;
												item.ChannelNo = formulaModel.ChannelNo;
												item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
												item.SetValue = formulaModel.SetValue;
												if (formulaModel.ChannelNo_Sort >= 2 * alarmChannelSort - 1)
												{
													item.WeighingValue = formulaModel.SetValue;
													item.IsError = 2;
													item.PrintError = 2;
												}
												else
												{
													item.WeighingValue = formulaModel.WeighingValue / 1000m;
													item.IsError = 0;
													item.PrintError = 0;
												}
												workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
											}
										}
										if (scaleSchedulingNotify.listOutsideFormulaModels != null)
										{
											foreach (FormulaModel formulaModel in scaleSchedulingNotify.listOutsideFormulaModels)
											{
												if (formulaModel.SetValue > 0m)
												{
													item = new WeighingRecordModel();
													item.Batch = scaleSchedulingNotify.CurrentBatch;
													item.MaterialNo = formulaModel.MaterialNo;
													item.MaterialName = formulaModel.MaterialName;
													item.ChannelNo = formulaModel.ChannelNo;
													item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
													item.SetValue = formulaModel.SetValue;
													item.WeighingValue = formulaModel.SetValue;
													item.IsError = 2;
													item.PrintError = 2;
													workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
												}
											}
										}
										if (RealTimeValueMS.listWeighingErrorNotifys.Count >= 3)
										{
											RealTimeValueMS.listWeighingErrorNotifys.RemoveAt(0);
										}
										RealTimeValueMS.listWeighingErrorNotifys.Add(new WeighingErrorNotify
										{
											ErrorBarcode = workOrderCompletionBarcodeModel.Barcode,
											Batch = workOrderCompletionBarcodeModel.Batch
										});
										// The label weight is the set-value sum, as on the other
										// alarm paths.
										labelWeight = (double)(workOrderCompletionBarcodeModel.listWeighingRecordModels?.Sum((WeighingRecordModel w) => w.SetValue) * new decimal(1000) ?? decimal.Zero);
										if (this.barcodePrinter != null)
										{
											this.barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, labelWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
											this.barcodePrinter.PrintErrorBarcode(workOrderCompletionBarcodeModel);
										}
									}
									// Alarm batches leave no correct barcode published.
									RealTimeValueMS.RealTimeWeighing.CorrectBarcode = "";
								}
								else
								{
									// Alarms of types other than 2, 3 and 5 take the same path as
									// an alarm-free batch: positive measured lines only, the
									// correct barcode is set, and the label is printed unless this
									// is outside weighing.
									workOrderCompletionBarcodeModel.AlarmType = 0;
									foreach (FormulaModel formulaModel in scaleSchedulingNotify.listFormulaModels)
									{
										if (formulaModel.WeighingValue > 0m)
										{
											item = new WeighingRecordModel();
											item.Batch = scaleSchedulingNotify.CurrentBatch;
											item.MaterialNo = formulaModel.MaterialNo;
											item.MaterialName = formulaModel.MaterialName;
											item.ChannelNo = formulaModel.ChannelNo;
											item.SetValue = formulaModel.SetValue;
											item.WeighingValue = formulaModel.WeighingValue / 1000m;
											item.IsError = 0;
											item.ChannelNo_Sort = formulaModel.ChannelNo_Sort;
											workOrderCompletionBarcodeModel.listWeighingRecordModels.Add(item);
										}
									}
									RealTimeValueMS.RealTimeWeighing.CorrectBarcode = workOrderCompletionBarcodeModel.Barcode;
									labelWeight = (double)((workOrderCompletionBarcodeModel.listWeighingRecordModels?.Sum((WeighingRecordModel w) => w.WeighingValue) * new decimal(1000) ?? decimal.Zero) + ((workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Count <= 0) ? decimal.Zero : (workOrderCompletionBarcodeModel.listOutsideWeighingRecordModels.Sum((WeighingRecordModel st) => st.SetValue) * new decimal(1000))));
									if (!this.isOutsideWeighing && this.barcodePrinter != null)
									{
										this.barcodePrinter.PrintBarcode(workOrderCompletionBarcodeModel.WorkOrderNo, scaleSchedulingNotify.CurrentBatch.ToString(), workOrderCompletionBarcodeModel.ProductNo, labelWeight, workOrderCompletionBarcodeModel.Barcode, workOrderCompletionBarcodeModel);
									}
								}
							}
							// The completion flag is carried from the slot into the record before
							// it is stored.
							workOrderCompletionBarcodeModel.isComplete = scaleSchedulingNotify.isComplete;
							// Outside weighing stores alarm-free or other-alarm batches through
							// AutoSacleBatchComplete, and batches with type 2, 3 or 5 alarms
							// through AddWeighingRecord. Without outside weighing,
							// AddWeighingRecord is used in every case.
							if (this.isOutsideWeighing)
							{
								if (scaleSchedulingNotify.listAlarmInformationModels == null || scaleSchedulingNotify.listAlarmInformationModels.Count == 0)
								{
									this.AutoSacleBatchComplete(scaleSchedulingNotify, workOrderCompletionBarcodeModel);
								}
								else if (scaleSchedulingNotify.listAlarmInformationModels.Where((AlarmInformationModel at) => at.AlarmType == 2 || at.AlarmType == 3 || at.AlarmType == 5).Count() > 0)
								{
									this.AddWeighingRecord(workOrderCompletionBarcodeModel);
								}
								else
								{
									this.AutoSacleBatchComplete(scaleSchedulingNotify, workOrderCompletionBarcodeModel);
								}
							}
							else
							{
								this.AddWeighingRecord(workOrderCompletionBarcodeModel);
							}
						}
						catch (Exception ex)
						{
							// Failures while building, printing or storing the record are logged
							// here, so the queue refresh and the state update below still run.
							global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ControlBusiness);
						}
					}
					else
					{
						RealTimeValueMS.listWeighingErrorNotifys.Clear();
					}
				}
				this.arrLog.Add(StationName + "*************************** ");
				this.arrLog.Add(StationName + "刷新");
				// UpdateQueue runs here and again after the next state is chosen, each time after
				// a log marker.
				UpdateQueue();
				// A new idle slot with empty formula lists replaces the one dequeued above.
				// ScaleModel keeps a reference to it, so the branches below can mark it as an
				// empty barrel.
				this.ScaleModel = new ScaleSchedulingNotify();
				this.ScaleModel.isWeighing = false;
				this.ScaleModel.listFormulaModels = new List<FormulaModel>();
				this.ScaleModel.listOutsideFormulaModels = new List<FormulaModel>();
				qScaleSchedulingModels.Enqueue(this.ScaleModel);
				this.UpdateEndEmptyQueue();
				// With a work command pending, the batch counter decides. CurrentBatch below Batch
				// schedules another batch of the same order; otherwise the new slot becomes an
				// empty barrel and the list is cleared. For example, with Batch 5 and CurrentBatch
				// 4 the counter moves to 5 and one more batch runs. The next reply then sees 5 >=
				// 5 and ends the order.
				if (listWorkCommandModels != null && listWorkCommandModels.Count != 0)
				{
					if (listWorkCommandModels[0].CurrentBatch < listWorkCommandModels[0].Batch)
					{
						listWorkCommandModels[0].CurrentBatch++;
						if (listWorkCommandModels[0].UpdateFormula)
						{
							// UpdateFormulaDetail reloads the order's formula. On success the next
							// batch enters as a different formula; on failure the new slot is
							// marked as an empty barrel instead.
							if (this.UpdateFormulaDetail(listWorkCommandModels[0].WorkOrderNo))
							{
								this.UpdateEndQueue();
								meteringControl = MeteringControl.DifferentMeasurementInBarrel;
								this.AddMSScaleSchedulingModelsIn();
							}
							else
							{
								meteringControl = MeteringControl.EmptyBarrel;
								this.ScaleModel.isEmptyBarrel = true;
							}
						}
						else if (listWorkCommandModels[0].ISFailureBarrel && meteringControl == MeteringControl.DifferentMeasurementInBarrel)
						{
							// A failed barrel entry while in DifferentMeasurementInBarrel is
							// entered again as a different formula. Any other case continues with
							// the same formula entering a barrel.
							this.arrLog.Add("进桶失败重新进桶");
							this.UpdateEndQueue();
							meteringControl = MeteringControl.DifferentMeasurementInBarrel;
							this.AddMSScaleSchedulingModelsIn();
						}
						else
						{
							this.UpdateEndQueue();
							meteringControl = MeteringControl.SameMeasurementInBarrel;
							this.AddMSScaleSchedulingModelsIn();
						}
						// The failure flag is cleared after scheduling, so a further retry only
						// happens if it is set again.
						listWorkCommandModels[0].ISFailureBarrel = false;
					}
					else if (listWorkCommandModels[0].CurrentBatch >= listWorkCommandModels[0].Batch)
					{
						meteringControl = MeteringControl.EmptyBarrel;
						this.ScaleModel.isEmptyBarrel = true;
						listWorkCommandModels.Clear();
					}
					else
					{
						meteringControl = MeteringControl.EmptyBarrel;
						this.ScaleModel.isEmptyBarrel = true;
						listWorkCommandModels.Clear();
					}
				}
				else if (meteringControl == MeteringControl.EmptyBarrel || meteringControl == MeteringControl.SameMeasurement)
				{
					// With no work commands and the state at EmptyBarrel or SameMeasurement,
					// continuous production tries to load the next formula. Without
					// ContinuousProduction, formulaLoaded stays false.
					bool formulaLoaded = false;
					if (SysteSetting.ContinuousProduction)
					{
						formulaLoaded = this.GetFormulaDetail();
					}
					if (formulaLoaded)
					{
						// listWorkCommandModels[0] is read only after GetFormulaDetail returned
						// true. For a jump order, the loaded order is dropped if any queued slot
						// or the slot just finished already carries its work order. This keeps one
						// order from being scheduled twice.
						if (listWorkCommandModels[0].IsJump)
						{
							if (Enumerable.Count<ScaleSchedulingNotify>(qScaleSchedulingModels.Where((ScaleSchedulingNotify won) => won.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo)) > 0)
							{
								listWorkCommandModels.Clear();
								meteringControl = MeteringControl.SameMeasurement;
							}
							else if (scaleSchedulingNotify.WorkOrderNo == listWorkCommandModels[0].WorkOrderNo)
							{
								listWorkCommandModels.Clear();
								meteringControl = MeteringControl.SameMeasurement;
							}
							else
							{
								this.UpdateEndQueue();
								meteringControl = MeteringControl.DifferentMeasurementInBarrel;
								this.AddMSScaleSchedulingModelsIn();
							}
						}
						else
						{
							this.UpdateEndQueue();
							meteringControl = MeteringControl.DifferentMeasurementInBarrel;
							this.AddMSScaleSchedulingModelsIn();
						}
					}
					else if (Enumerable.Count<ScaleSchedulingNotify>(qScaleSchedulingModels.Where((ScaleSchedulingNotify w) => w.isWeighing || w.isEmptyBarrel)) == 0)
					{
						// Nothing left in the queue is weighing or waiting as an empty barrel.
						// WriteSysteReady("0") is called, MState is set to IDLE through btnStart's
						// dispatcher, and metering ends. Invoke waits until the UI thread has run
						// the change.
						this.WriteSysteReady("0");
						btnStart.Dispatcher.Invoke((Action)delegate
						{
							MState = StateMachine.IDLE;
						});
						meteringControl = MeteringControl.MeasurementEnd;
					}
					else
					{
						// Queued slots are still active, so the state stays SameMeasurement and
						// the next reply checks again.
						meteringControl = MeteringControl.SameMeasurement;
					}
				}
				else
				{
					// Any other state with no work commands puts an empty barrel into the new
					// slot.
					meteringControl = MeteringControl.EmptyBarrel;
					this.ScaleModel.isEmptyBarrel = true;
				}
				string nextStateLog = "下次称量状态:";
				// The switch only builds log text. A MeteringControl value not listed adds nothing
				// after the prefix.
				switch (meteringControl)
				{
				case MeteringControl.MeteringDefault:
					nextStateLog += "初始状态";
					break;
				case MeteringControl.SameMeasurementInBarrel:
					nextStateLog += "相同配方进桶";
					break;
				case MeteringControl.DifferentMeasurementInBarrel:
					nextStateLog += "不同配方进桶";
					break;
				case MeteringControl.EmptyBarrel:
					nextStateLog += "进空桶";
					break;
				case MeteringControl.SameMeasurement:
					nextStateLog += "相同配方不进桶";
					break;
				case MeteringControl.MeasurementEnd:
					nextStateLog += "计量结束";
					break;
				}
				this.arrLog.Add(nextStateLog);
				// The remaining work command count is logged after any Clear above, so it is 0
				// once an order ends.
				this.arrLog.Add("配方个数" + listWorkCommandModels.Count);
				this.arrLog.Add(StationName + "刷新");
				UpdateQueue();
				// The batch log is flushed under Debug before the short completion note is
				// written under FatekProtocolYHData.
				global::Common.Log.GetIns().WriteReadmeLog(this.arrLog, global::Common.Log.LogType.Debug);
				// A fresh buffer, so the completion note is written alone to the
				// FatekProtocolYHData log.
				this.arrLog = new ArrayList();
				this.arrLog.Add("获取上传资料完成");
				global::Common.Log.GetIns().WriteReadmeLog(this.arrLog, global::Common.Log.LogType.FatekProtocolYHData);
				// Reached only when nothing in the outer try threw. Errors caught by the inner
				// catch still let this call run.
				this.UploadDeviceRun();
			}
			catch (Exception ex)
			{
				// Anything thrown outside the record-building block ends here, including key
				// conversion, Dequeue and the state update.
				global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.AutoScaleLog);
			}
		}
	}
}
