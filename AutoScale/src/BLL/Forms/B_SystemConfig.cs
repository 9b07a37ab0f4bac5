using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml;
using AutoScale.DAL;
using AutoScale.Model;
using Common;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 系统配置: 工厂 IO 配置, 默认下料参数, 菜单权限等级, 数据初始化; IO 参数的 XML 备份 (XML\{组名}.xml, 每个 IO 地址一个节点)
    /// </summary>
    public class B_SystemConfig
    {
        /// <summary>
        /// 一类 IO 配置: id, IOName, IOAddress, IOValue, UpdateTime
        /// </summary>
        public DataTable GetFactoryConfig(string IOType)
        {
            return DbHelperSQL.Query("SELECT id, IOName, IOAddress, IOValue, UpdateTime FROM t_SYS_IOConfig WHERE IOType = @IOType ORDER BY id",
                new SqlParameter("@IOType", IOType)).Tables[0];
        }

        /// <summary>
        /// 存档 IO 值 (按 id) 及默认下料参数 (按 pid), 一个事务
        /// </summary>
        public void SaveFactoryConfig(List<IOConfigModel> IOConfigs, List<MachineParametersModel> MachineParameters)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (IOConfigModel io in IOConfigs)
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_SYS_IOConfig SET IOValue = @IOValue, UpdateTime = @UpdateTime WHERE id = @id",
                    new[] { new SqlParameter("@IOValue", io.IOValue), new SqlParameter("@UpdateTime", io.UpdateTime), new SqlParameter("@id", io.id) }));
            foreach (MachineParametersModel mp in MachineParameters)
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_SYS_MachineParameters SET Speed2 = @Speed2, Speed3 = @Speed3, Inching = @Inching, DropDiff = @DropDiff, Tolerance = @Tolerance, UpdateTime = @UpdateTime WHERE pid = @pid",
                    new[] { new SqlParameter("@Speed2", mp.Speed2), new SqlParameter("@Speed3", mp.Speed3), new SqlParameter("@Inching", mp.Inching),
                        new SqlParameter("@DropDiff", mp.DropDiff), new SqlParameter("@Tolerance", mp.Tolerance), new SqlParameter("@UpdateTime", mp.UpdateTime == DateTime.MinValue ? DateTime.Now : mp.UpdateTime), new SqlParameter("@pid", mp.pid) }));
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 菜单权限等级: id, MenuName, MenuHeader, LevelID; UserLevelOnly 时只取不高于当前用户等级的菜单
        /// </summary>
        public DataTable GetMenuLevels(bool UserLevelOnly = false)
        {
            return DbHelperSQL.Query("SELECT id, MenuName, MenuHeader, LevelID FROM t_SYS_MenuLevel WHERE (@All = 1 OR LevelID <= @UserLevel) ORDER BY id",
                new SqlParameter("@All", UserLevelOnly ? 0 : 1), new SqlParameter("@UserLevel", Mtd.UserLevel)).Tables[0];
        }

        /// <summary>
        /// 存档改过的菜单等级
        /// </summary>
        public void SaveMenuLevels(DataTable dt, DataGridView dgv)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            foreach (DataRow row in dt.Rows)
            {
                if (row.RowState != DataRowState.Modified) continue;
                cmds.Add(new KeyValuePair<string, SqlParameter[]>("UPDATE t_SYS_MenuLevel SET LevelID = @LevelID WHERE id = @id",
                    new[] { new SqlParameter("@LevelID", row["LevelID"]), new SqlParameter("@id", row["id"]) }));
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 数据初始化 (一个事务), 按勾选的类型: Buckets 本机台料桶的料号及库存, IOConfig1 设备参数 / IOConfig2 机械结构 (SCREW_USE) 的 IO 值归零,
        /// MachineParameter 默认下料参数, WordBank 词库, Other 配方及生产数据
        /// </summary>
        public void ClearDatabase(List<string> Signs)
        {
            List<KeyValuePair<string, SqlParameter[]>> cmds = new List<KeyValuePair<string, SqlParameter[]>>();
            Action<string> add = sql => cmds.Add(new KeyValuePair<string, SqlParameter[]>(sql, new[] { new SqlParameter("@MachineID", B_MainForm.MachineID()) }));
            foreach (string sign in Signs)
            {
                switch (sign)
                {
                    case "Buckets":
                        add("UPDATE t_BAS_BucketStock SET Validflag = 0 WHERE BucketNo IN (SELECT BucketNo FROM t_BAS_Bucket WHERE MachineID = @MachineID)");
                        add("UPDATE t_BAS_Bucket SET PartNo = '', EditTime = GETDATE() WHERE MachineID = @MachineID");
                        break;
                    case "IOConfig1":
                        add("UPDATE t_SYS_IOConfig SET IOValue = 0, UpdateTime = GETDATE() WHERE IOType <> 'SCREW_USE'");
                        break;
                    case "IOConfig2":
                        add("UPDATE t_SYS_IOConfig SET IOValue = 0, UpdateTime = GETDATE() WHERE IOType = 'SCREW_USE'");
                        break;
                    case "MachineParameter":
                        add("UPDATE t_SYS_MachineParameters SET Speed2 = 0, Speed3 = 0, Inching = 0, DropDiff = 0, Tolerance = 0, UpdateTime = GETDATE()");
                        break;
                    case "WordBank":
                        add("DELETE FROM t_SYS_WordBank");
                        add("DELETE FROM t_SYS_MultiLanguage");
                        break;
                    case "Other":
                        foreach (string t in new[] { "t_MFG_WeighingRecord", "t_MFG_WeighingRecordBarcode", "t_MFG_WorkOrderCompletionBarcode", "t_BAS_BucketStockWorkOrder",
                            "t_MFG_WorkOrderFormula", "t_MFG_WorkOrder", "t_BAS_FormulaEntry", "t_BAS_Formula" })
                            add("DELETE FROM " + t);
                        break;
                }
            }
            if (cmds.Count > 0) DbHelperSQL.ExecuteSqlTran(cmds);
        }

        /// <summary>
        /// 用 XML 备份的值 (按 IOAddress) 填入 IO 表的 IOValue; 没有备份时原样返回
        /// </summary>
        public DataTable GetXmlToDt(string NodeName, DataTable dt)
        {
            DataTable xml = XMLHelper.GetXmlToDataTable(NodeName);
            if (xml == null) return dt;
            foreach (DataRow row in dt.Rows)
            {
                string name = XmlConvert.EncodeName(row["IOAddress"].ToString());
                if (xml.Columns.Contains(name)) row["IOValue"] = xml.Rows[0][name];
            }
            return dt;
        }

        /// <summary>
        /// IO 表的值 (IOAddress, IOValue) 备份到 XML; 还没读到值 (空) 的行保留原备份; Caption 为该组在画面上的名称
        /// </summary>
        public void SaveToXmL(string NodeName, string Caption, DataTable dt)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (DataRow row in dt.Rows)
                if (row["IOValue"] != DBNull.Value)
                    dic[XmlConvert.EncodeName(row["IOAddress"].ToString())] = row["IOValue"].ToString();
            XMLHelper.SaveXMLNodesValue(NodeName, dic);
        }

        /// <summary>
        /// 表格各行 (绑定的 IO 行) 的值写入 XML 备份
        /// </summary>
        public void UpdateXml(string NodeName, DataGridView dgv)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (DataGridViewRow r in dgv.Rows)
            {
                DataRowView drv = r.DataBoundItem as DataRowView;
                if (drv == null) continue;
                dic[XmlConvert.EncodeName(drv["IOAddress"].ToString())] = drv["IOValue"].ToString();
            }
            XMLHelper.SaveXMLNodesValue(NodeName, dic);
        }
    }
}
