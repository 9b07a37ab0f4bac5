/*
 * Handles a batch-complete event on a BackgroundWorker so the caller returns at once. The worker
 * logs the event and skips the upload when the work order number is null or empty. Otherwise it
 * uploads that order's weighing records for the batch to MES and logs completion, and any
 * exception is written to the error log.
 */
using System;
using System.Collections;
using System.ComponentModel;
using AutoScale.BLL.Forms;
using Common;

namespace AutoScale.Forms
{
    public class Class1
    {
        public void MicroScale_BatchComplete(string WorkOrderNo, int Batch)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (send, args) =>
            {
                try
                {
                    var aryRemark = new ArrayList();

                    aryRemark.Add($"机台触发批次完工事件,工单号:{WorkOrderNo}");
                    Log.GetIns().WriteReadmeLog(aryRemark, Log.LogType.MicroScale);
                    // This check comes after the first log entry, so empty work orders are still
                    // recorded.
                    if (string.IsNullOrEmpty(WorkOrderNo)) return;

                    new B_WeighingRecord().UploadWeighingRecordToMES(WorkOrderNo, Batch);

                    // Clearing the list lets the second log entry carry only the completion
                    // message.
                    aryRemark.Clear();
                    aryRemark.Add($"批次完工事件上报至MES完成. 工单:{WorkOrderNo},批次:{Batch}");
                    Log.GetIns().WriteReadmeLog(aryRemark, Log.LogType.MicroScale);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                }
            };

            worker.RunWorkerCompleted += (send, args) =>
            {
                // The worker is disposed when it finishes, including after the early return or a
                // caught exception.
                worker.Dispose();
            };

            worker.RunWorkerAsync();
        }
    }
}
