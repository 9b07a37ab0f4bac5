using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.BLL.Forms;
using AutoScale.Model;
using Common;
using Xunit;

namespace AutoScale.Forms.Tests
{
    public class ReportTests
    {
        // M054 / M058 with rows in the period, written as the scale checks write them: the viewer shows
        // each row's IsError as the language's W1168 (out of tolerance) / W1169 text, and opens no message.
        [Fact]
        public void M054_M058_scale_checks_shown_with_their_IsError_texts()
        {
            int scale = new Random().Next(100000, 900000);
            var bll = new B_WeighingRecord();
            bll.SaveScaleCheckDataToDB(new ScaleCheckModel { ScaleNo = scale.ToString(), Tolerance = "5", StandardValue = "500", RealValue = "506", StartTime = DateTime.Now }, false);
            bll.SaveScaleCheckDataToDB(new ScaleCheckModel { ScaleNo = (scale + 1).ToString(), Tolerance = "5", StandardValue = "500", RealValue = "495", StartTime = DateTime.Now }, false);
            bll.SaveAutoCheckScaleRecord(new List<AutoCalibrateScaleModel>
            {
                new AutoCalibrateScaleModel { ScaleNo = scale, SetValue = 500, Tolerance = 5, CalibrateRealValue = 506, CalibrateStartTime = DateTime.Now, IsError = true },
                new AutoCalibrateScaleModel { ScaleNo = scale + 1, SetValue = 500, Tolerance = 5, CalibrateRealValue = 500, CalibrateStartTime = DateTime.Now },
            });
            Mtd.Language = "zh-CN";
            try
            {
                Ui.Run(() =>
                {
                    foreach (Form frm in new Form[] { new frm_Rpt_EmptyBucketCheckScaleRecord(), new frm_Rpt_AutoCheckScaleRecord() })
                    {
                        Ui.Open(frm);
                        DataTable shown = null;
                        Assert.Single(Ui.Click(frm, "btnReport", viewer =>
                        {
                            shown = (DataTable)viewer.Controls.Find("reportViewer1", true).Single().Controls.Cast<Control>()
                                .SelectMany(p => p.Controls.OfType<DataGridView>()).Single().DataSource;
                            Ui.Dismiss(viewer);
                        }));
                        var rows = shown.Rows.Cast<DataRow>().Where(r => Convert.ToInt32(r["ScaleNo"]) - scale is 0 or 1).OrderBy(r => Convert.ToInt32(r["ScaleNo"]));
                        Assert.Equal(new[] { "超差", "合格" }, rows.Select(r => r["IsError"].ToString()));
                        frm.Close();
                    }
                });
            }
            finally { Mtd.Language = null; }
        }
    }
}
