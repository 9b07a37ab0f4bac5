using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AutoScale.BLL;
using Common;
using Xunit;

namespace AutoScale.Forms.Tests
{
    // The texts and rows a new AWS_V5 (AutoScale/Database/AWS_V5.sql) and the build ship, read as the forms read them.
    public class ShippedTextsTests
    {
        [Fact]
        public void Shipped_texts_and_templates_are_read_where_the_forms_read_them()
        {
            var bank = new B_WordBank();
            var xml = new DataSet();
            xml.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "ReportColumnDisplay.xml"));
            try
            {
                // Every language the language menu offers: the date-range shortcuts (M011, M056), M003's units, the IsError
                // texts (M054, M058), the names M055 lists for the shipped column tables, the 2412 alarm texts.
                foreach (string lang in new[] { "zh-CN", "zh-TW", "en-US", "id-ID", "vi-VN", "th-TH", "ko-KR", "es-ES" })
                {
                    Mtd.Language = lang;
                    Assert.Equal(new[] { 1, 3, 7 }, bank.GetWords("DateRange", 3, null).Rows.Cast<DataRow>().Select(r => int.Parse(r["WordCode"].ToString())));
                    Assert.Equal(2, bank.GetWords("Units", 3).Rows.Count);
                    foreach (string form in new[] { "frm_Rpt_RdlcEmptyBucketCheckScaleRecord", "frm_Rpt_RdlcAutoCheckScaleRecord" })
                        Assert.Equal(2, bank.GetMultiLanguageWords(form).Select("ControlName IN ('W1168', 'W1169')").Length);
                    // the titles of M011, M056 (whose grids take M055's column choices only with words here) and the M054/M058 viewers
                    foreach (string form in new[] { "frm_FinishWorkOrder", "frm_PrintBarcode", "frm_Rpt_RdlcEmptyBucketCheckScaleRecord", "frm_Rpt_RdlcAutoCheckScaleRecord" })
                        Assert.Single(bank.GetMultiLanguageWords(form).Select("ControlName='" + form + "'"));
                    var names = bank.GetMultiLanguageWords("frm_ReportView");
                    Assert.All(xml.Tables.Cast<DataTable>(), t => Assert.Single(names.Select("ControlName='" + t.TableName + "'")));
                    Assert.NotEqual("AE011", bank.GetLanguageTextByWordCode("AE011"));
                }
                Mtd.Language = "zh-CN";
                Ui.Run(() =>
                {
                    var m011 = Ui.Open(new frm_FinishWorkOrder());
                    Assert.Equal(3, Ui.Find<ComboBox>(m011, "cbDateRange").Items.Count);
                    m011.Close();
                    var m060 = Ui.Open(new frm_MachineVATParameterAdd());
                    Assert.Equal(new[] { "螺旋", "皮带" }, Ui.Find<DataGridView>(m060, "dgvMaTPadd").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["SpiralType"].Value.ToString()));
                    m060.Close();
                });
            }
            finally { Mtd.Language = null; }
        }
    }
}
