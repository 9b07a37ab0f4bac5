/*
 * A base form that localises its controls from two XML files under the application folder, and
 * rewrites one system command before default handling. The constructor defaults Language to the
 * current culture name and subscribes AfterLoad to Load. Because this happens in the base
 * constructor, AfterLoad runs before any Load handler a derived form adds, so dtLang is filled
 * before those handlers use it. GetMultiLanguageWords joins mapping rows to word-bank rows by
 * WordCode and filters them by Language and the form's Name. ChgLang then walks the control tree,
 * and ChgLang2 reaches ContextMenuStrip and StatusStrip fields through reflection.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace DBDataClear
{
    public partial class FrmTemp : Form
    {
        /// <summary>
        /// Compared for exact equality with each trimmed LanguageCode attribute, e.g. "zh-CN".
        /// Derived constructors may set it after the base constructor has run.
        /// </summary>
        public string Language { get; set; }
        /// <summary>
        /// Starts empty, so a lookup made before localisation finds no rows. SetLanguage replaces
        /// it with the lookup result, which is null when Language or the form name is blank.
        /// </summary>
        protected DataTable dtLang = new DataTable();

        public FrmTemp()
        {
            InitializeComponent();
            // Language has no value yet at this point, so the culture name is used unless a
            // derived constructor sets Language later.
            if (string.IsNullOrWhiteSpace(Language)) Language = Thread.CurrentThread.CurrentCulture.Name;
            // Subscribed here so that it runs before Load handlers added by derived designer code.
            Load += AfterLoad;
        }

        #region 截取系统键,屏蔽标题栏双击还原
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_RESTORE_CAPTION = 0xF122;

        protected override void WndProc(ref Message m)
        {
            // Only a WM_SYSCOMMAND whose wParam equals SC_RESTORE_CAPTION is altered; base
            // handling then receives zero in its place.
            if (m.Msg == WM_SYSCOMMAND)
            {
                int wParam = (int)m.WParam;
                //双击标题栏还原时不响应
                if (wParam == SC_RESTORE_CAPTION) m.WParam = IntPtr.Zero;
            }
            
            // Every message, altered or not, still goes through default handling.
            base.WndProc(ref m);
                
        }
        #endregion

        protected void AfterLoad(object sender, EventArgs e)
        {
            StartPosition = FormStartPosition.CenterParent;

            /* 控件自动扩展隐含的功能工具.将 Autosize 和 AutoScroll 两个属性赋值为 false。特别注意经常是由于您所加载的窗体继承父窗体属性。*/
            AutoSize = false;
            // Both sizing flags are forced off at Load, whatever the derived form's designer set.
            AutoScroll = false;
            SetLanguage();
        }

        /// <summary>
        /// Looks up words by the form's Name as set by its designer, and changes texts only when at
        /// least one row comes back. Exceptions are shown and not rethrown, so Load goes on.
        /// </summary>
        protected void SetLanguage()
        {
            try
            {
                dtLang = GetMultiLanguageWords(Name);
                if ((dtLang != null && dtLang.Rows.Count > 0))
                {
                    ChgLang(this, dtLang);
                    ChgLang2(dtLang);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 将控件语言转为选定语言.【默认语言为中文】
        /// 查询思路
        /// 1.界面上的所有基础控件能被枚举到
        /// 2.在枚举过程中，得到控件名，label,button根据指定属性显示文本，DataGridView则查询列的Name
        /// 3.【多语言对照表中定义的控件名及控件标题(对应窗体界面上的某控件名称及属性)】与【多语言词库(共通)】对应起来
        /// 4.多语言词库(共通)含:控件名(对应上面的"控件名称及属性")、与其对应的【多语种的控件标题】
        /// 5.以上三个信息，在多语言词库中通过窗体名字，确定目标词汇。
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="dt"></param>
        private void ChgLang(Control ctl, DataTable dt)
        {
            string cName = string.Empty;
            cName = ctl.Name;
            DataRow[] drAry = dt.Select("ControlName='" + cName + "'");
            // Word-bank texts may hold the two-character sequence \r\n; it is turned into a real
            // line break.
            if (drAry.Length > 0) ctl.Text = drAry[0]["ControlText"].ToString().Replace("\\r\\n", "\r\n");

            foreach (Control item in ctl.Controls)
            {
                // Exact type checks, so subclasses of Label, Button or DataGridView are not
                // matched here; they are still matched by their own Name in the recursive call.
                if (item.GetType() == typeof(Label))
                {
                    cName = ((Label)item).Name;
                    drAry = dt.Select("ControlName='" + cName + "'");
                    if (drAry.Length > 0)
                    {
                        StringBuilder formatStr = new StringBuilder(drAry[0]["ControlText"].ToString());
                        formatStr.Replace("\\r\\n", "\r\n");
                        ((Label)item).Text = formatStr.ToString();
                    }
                }
                else if (item.GetType() == typeof(Button))
                {
                    cName = ((Button)item).Name;
                    drAry = dt.Select("ControlName='" + cName + "'");
                    if (drAry.Length > 0)
                    {
                        StringBuilder formatStr = new StringBuilder(drAry[0]["ControlText"].ToString());
                        formatStr.Replace("\\r\\n", "\r\n");
                        ((Button)item).Text = formatStr.ToString();
                    }
                }
                else if (item.GetType() == typeof(DataGridView))
                {
                    // Grid columns are matched by column Name, such as chkChoose, and only the
                    // header text is changed.
                    foreach (DataGridViewColumn dgvc in ((DataGridView)item).Columns)
                    {
                        cName = dgvc.Name;
                        drAry = dt.Select("ControlName='" + cName + "'");
                        if (drAry.Length > 0)
                        {
                            StringBuilder formatStr = new StringBuilder(drAry[0]["ControlText"].ToString());
                            formatStr.Replace("\\r\\n", "\r\n");
                            dgvc.HeaderText = formatStr.ToString();
                        }
                    }
                }

                // Recursion reaches nested controls, such as a grid inside a group box; the
                // container's own text is matched at the top of the recursive call.
                ChgLang(item, dt);
            }
        }

        /// <summary>
        /// 将上文"将控件语言转为选定语言"未能转掉字段,重新对应语言
        /// </summary>
        /// <param name="dt"></param>
        private void ChgLang2(DataTable dt)
        {
            // Reads the non-public instance fields of the runtime type and switches on the type
            // name. A matched field must already be set, since its Items are read directly.
            FieldInfo[] temp = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < temp.Length; i++)
            {
                switch (temp[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip ctms = (ContextMenuStrip)temp[i].GetValue(this);
                        foreach (ToolStripItem ti in ctms.Items)
                        {
                            DataRow[] drAry = dt.Select("ControlName='" + ti.Name + "'");
                            if (drAry.Length > 0)
                            {
                                StringBuilder formatStr = new StringBuilder(drAry[0]["ControlText"].ToString());
                                formatStr.Replace("\\r\\n", "\r\n");
                                ti.Text = formatStr.ToString();
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip ss = (StatusStrip)temp[i].GetValue(this);
                        foreach (var item in ss.Items)
                        {
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel label = (ToolStripStatusLabel)item;
                                DataRow[] drAry = dt.Select("ControlName='" + label.Name + "'");
                                // Status labels take the text as it is, without the line-break
                                // replacement.
                                if (drAry.Length > 0) label.Text = drAry[0]["ControlText"].ToString();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 取得指定窗体的语言数据
        /// </summary>
        /// <returns></returns>
        private DataTable GetMultiLanguageWords(string FormName)
        {
            try
            {
                // Returns null rather than an empty table when Language or FormName is blank.
                if ((string.IsNullOrWhiteSpace(Language) || string.IsNullOrWhiteSpace(FormName))) return null;
                string wordBankPath = AppDomain.CurrentDomain.BaseDirectory + "\\MultiLanguageXML\\MultiLanguageWordBank.xml";
                string formWordPattern = AppDomain.CurrentDomain.BaseDirectory + "\\MultiLanguageXML\\MultiLanguageFormWordMapping.xml";

                DataTable dtWordBank = null;
                if (dtWordBank == null)
                    _ReadXmlToDtMultiWordBank(wordBankPath, ref dtWordBank);

                DataTable dtMapping = null;
                if (dtMapping == null)
                    _ReadXmlToDtMultiMapping(formWordPattern, ref dtMapping);

                // For example, mapping row (DBDataClear, btnClear, W1) joined with bank row (W1,
                // en-US, "OK") gives (btnClear, "OK") when Language is "en-US". Only the XML side
                // is trimmed.
                var entity = dtMapping.AsEnumerable().Join(dtWordBank.AsEnumerable(), m => m.Field<string>("WordCode"),
                                                        w => w.Field<string>("WordCode"),
                                                        (m, w) => new { m, w }).Where(e => e.w.Field<string>("LanguageCode").Trim() == Language &&
                                                                                    e.m.Field<string>("FormName").Trim() == FormName)
                                                                                    .Select(e =>
                                                                                        new
                                                                                        {
                                                                                            ControlName = e.m.Field<string>("ControlName"),
                                                                                            ControlText = e.w.Field<string>("LanguageText")
                                                                                        });

                DataTable dt = new DataTable();
                dt.Columns.Add("ControlName");
                dt.Columns.Add("ControlText");
                // Rows keep the join order; when duplicates occur, the lookups take the first one.
                entity.ToList().ForEach(e => { dt.Rows.Add(new object[] { e.ControlName, e.ControlText }); });
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 语言对应关系
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pDt"></param>
        public void _ReadXmlToDtMultiWordBank(string pFilePath, ref DataTable pDt)
        {
            // Always builds a new three-column table. A missing file leaves it empty, so the later
            // join returns nothing.
            try
            {
                pDt = new DataTable();
                pDt.Columns.Add("WordCode");
                pDt.Columns.Add("LanguageCode");
                pDt.Columns.Add("LanguageText");

                if (System.IO.File.Exists(pFilePath))
                {
                    XmlDocument doc = new XmlDocument();	//亦可传入字符串
                    // A null resolver stops the loader from fetching external resources the XML
                    // refers to.
                    doc.XmlResolver = null;
                    doc.Load(pFilePath);
                    if (doc != null)
                    {
                        // GetElementsByTagName searches all descendants, so WordCode elements at
                        // any depth are read. Each child element becomes one row, and a missing
                        // attribute reads as an empty string.
                        XmlNodeList nodeWordCode = doc.DocumentElement.GetElementsByTagName("WordCode");

                        foreach (XmlNode item in nodeWordCode)
                        {
                            XmlElement elWordCode = item as XmlElement;
                            if (elWordCode != null)
                            {
                                string strWordCode = elWordCode.GetAttribute("Code");

                                foreach (XmlNode item2 in elWordCode.ChildNodes)
                                {
                                    XmlElement elLanguage = item2 as XmlElement;
                                    if (elLanguage != null)
                                    {
                                        pDt.Rows.Add(new object[] { strWordCode, elLanguage.GetAttribute("LanguageCode"), elLanguage.GetAttribute("LanguageText") });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 词汇与界面元素对应关系
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pDt"></param>
        public void _ReadXmlToDtMultiMapping(string pFilePath, ref DataTable pDt)
        {
            // Built the same way as the word bank: each child of each Form element becomes a
            // (Name, ControlName, WordCode) row, and a missing file gives an empty table.
            try
            {
                pDt = new DataTable();
                pDt.Columns.Add("FormName");
                pDt.Columns.Add("ControlName");
                pDt.Columns.Add("WordCode");

                if (System.IO.File.Exists(pFilePath))
                {
                    XmlDocument doc = new XmlDocument();	//亦可传入字符串
                    doc.XmlResolver = null;
                    doc.Load(pFilePath);
                    if (doc != null)
                    {
                        // Form elements are found at any depth below the root.
                        XmlNodeList formList = doc.DocumentElement.GetElementsByTagName("Form");

                        foreach (XmlNode item in formList)
                        {
                            XmlElement elForm = item as XmlElement;
                            if (elForm != null)
                            {
                                string strFormName = elForm.GetAttribute("Name");

                                foreach (XmlNode item2 in elForm.ChildNodes)
                                {
                                    XmlElement elWord = item2 as XmlElement;
                                    if (elWord != null)
                                    {
                                        pDt.Rows.Add(new object[] { strFormName, elWord.GetAttribute("ControlName"), elWord.GetAttribute("WordCode") });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
