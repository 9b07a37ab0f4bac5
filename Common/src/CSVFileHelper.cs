using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    /// <summary>
    /// CSV 文件导出
    /// </summary>
    public class CSVFileHelper
    {
        /// <summary>
        /// DataTable 存为 CSV (UTF-8): 首行列名, 含逗号、引号或换行的值加引号
        /// </summary>
        public void SaveCSV(DataTable dt, string fullPath)
        {
            string dir = Path.GetDirectoryName(fullPath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            using (StreamWriter sw = new StreamWriter(fullPath, false, Encoding.UTF8))
            {
                sw.WriteLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => Field(c.ColumnName))));
                foreach (DataRow dr in dt.Rows)
                {
                    sw.WriteLine(string.Join(",", dr.ItemArray.Select(v => Field(v.ToString()))));
                }
            }
        }

        private static string Field(string value)
        {
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
