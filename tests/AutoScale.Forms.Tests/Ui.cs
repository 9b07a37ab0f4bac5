using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AutoScale.DAL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoScale.Forms.Tests
{
    // Opens a form the way BaseWindow.OnMenuClickEvent does (new + show) on a UI thread of its own
    // (needs an X display: xvfb), clicks its buttons, and answers the dialogs a click opens.
    static class Ui
    {
        /// <summary>Runs body on a new STA thread and rethrows what it threw.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            var t = new Thread(() => { try { body(); } catch (Exception ex) { error = ex; } });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            if (!t.Join(TimeSpan.FromSeconds(90))) throw new TimeoutException("the form did not return");
            if (error != null) throw new Exception("UI thread failed", error);
        }

        /// <summary>Shows the form and lets its Load run; a dialog its Load opens fails the test.</summary>
        public static T Open<T>(T form) where T : Form
        {
            var opened = Watch(() => { form.Show(); Application.DoEvents(); }, Dismiss, form);
            Assert.True(opened.Count == 0, "Load opened " + string.Join("; ", opened.Select(Describe)));
            return form;
        }

        /// <summary>Closes a dialog: a modal one through its DialogResult, which ends its loop.</summary>
        public static void Dismiss(Form f)
        {
            if (f.Modal) f.DialogResult = DialogResult.Cancel;
            else f.Close();
        }

        /// <summary>The form's type, caption and texts (a message box's message among them).</summary>
        public static string Describe(Form f) =>
            f.GetType().Name + " '" + f.Text + "' " + string.Join(" | ", Texts(f));

        static System.Collections.Generic.IEnumerable<string> Texts(Control c)
        {
            var field = c.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (field != null) yield return Convert.ToString(field.GetValue(c));
            foreach (Control x in c.Controls)
            {
                if (!string.IsNullOrEmpty(x.Text)) yield return x.Text;
                foreach (var t in Texts(x)) yield return t;
            }
        }

        public static TC Find<TC>(Control root, string name) where TC : Control =>
            (TC)root.Controls.Find(name, true).Single();

        /// <summary>
        /// Clicks the button; every modal form it opens (a message box, a dialog) is handed to
        /// answer, which must close it. Returns the forms that were opened, in order.
        /// </summary>
        public static List<Form> Click(Form owner, string button, Action<Form> answer = null) =>
            Watch(() => Find<Button>(owner, button).PerformClick(), answer);

        public static List<Form> Watch(Action act, Action<Form> answer = null, Form self = null)
        {
            var opened = new List<Form>();
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            if (self != null) known.Add(self);
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A waiting box runs on its own thread and closes itself: it is no dialog to answer.
                    if (known.Contains(f) || f is Common.frmWaitingBox || !f.Visible || !f.IsHandleCreated) continue;
                    known.Add(f);
                    opened.Add(f);
                    timer.Stop();
                    try { (answer ?? Dismiss)(f); }
                    finally { timer.Start(); }
                }
            };
            timer.Start();
            try { act(); }
            catch (Exception ex) when (opened.Count > 0)
            {
                throw new Exception("failed after opening " + string.Join("; ", opened.Select(Describe)), ex);
            }
            finally { timer.Stop(); timer.Dispose(); }
            Application.DoEvents();
            return opened;
        }

        /// <summary>Types text into a grid cell as the operator does: the cell made current and edited; the next move or Save ends the edit.</summary>
        public static void Type(DataGridView dgv, int row, string column, string text)
        {
            dgv.CurrentCell = dgv.Rows[row].Cells[column];
            Assert.True(dgv.BeginEdit(true));
            dgv.EditingControl.Text = text;
        }

        public static object Scalar(string sql, params object[] values) =>
            DbHelperSQL.GetSingle(sql, values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray());

        public static void Exec(string sql, params object[] values) =>
            DbHelperSQL.ExecuteSql(sql, values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray());

        public static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 10);
    }
}
