using System;
using System.Data;
using System.Data.SqlClient;
using AutoScale.DAL;
using AutoScale.Model;

namespace AutoScale.BLL.Forms
{
    /// <summary>
    /// 机台各料桶的阀门/电机参数 (t_BAS_MachineVATParameters), 由参数模板 (螺旋, 皮带) 选取
    /// </summary>
    public class B_MachineVATParameters
    {
        private const string Columns = "BigMotorRPM, BigMotorHighFreouency, BigMotorLowFreouency, BigMotorReductionRatio, SmallMotorRPM, SmallMotorFreouency, SmallMotorReductionRatio, " +
            "FirstSpeed, SecondTime, SecondSpeed, ThirdTime, ThirdSpeed, InchingTime, InchingSpeed, FirstInertia, SecondInertia, ThirdInertia, InchingInertia, BigMotorAngle, FirstAngle, SecondAngle, ThirdAngle";

        /// <summary>
        /// 本机台各料桶的参数: ChannelNo 及各参数
        /// </summary>
        public DataTable GetMachineVATParameters()
        {
            return DbHelperSQL.Query("SELECT ChannelNo, " + Columns + " FROM t_BAS_MachineVATParameters WHERE MachineID = @MachineID ORDER BY ChannelNo",
                new SqlParameter("@MachineID", B_MainForm.MachineID())).Tables[0];
        }

        /// <summary>
        /// 参数模板: id, SpiralType (螺旋/皮带), SpiralDiameter 及各参数
        /// </summary>
        public DataTable GetMachineVATTemplateParameters()
        {
            return DbHelperSQL.Query("SELECT id, SpiralType, SpiralDiameter, " + Columns + " FROM t_BAS_MachineVATTemplateParameters ORDER BY id").Tables[0];
        }

        /// <summary>
        /// 本机台的料桶: BucketNo
        /// </summary>
        public DataTable GetMaterialBuckets()
        {
            return DbHelperSQL.Query("SELECT BucketNo FROM t_BAS_Bucket WHERE MachineID = @MachineID ORDER BY BucketNo",
                new SqlParameter("@MachineID", B_MainForm.MachineID())).Tables[0];
        }

        /// <summary>
        /// 该机台的该料桶已有参数
        /// </summary>
        public bool GetChanneNo(MachineVATParametersModel model)
        {
            return Convert.ToInt32(DbHelperSQL.GetSingle("SELECT COUNT(*) FROM t_BAS_MachineVATParameters WHERE ChannelNo = @ChannelNo AND MachineID = @MachineID",
                new SqlParameter("@ChannelNo", model.ChannelNo), new SqlParameter("@MachineID", model.MachineID))) > 0;
        }

        /// <summary>
        /// 料桶取用模板的参数
        /// </summary>
        public void AddMachineVATTemplateParameter(MachineVATParametersModel m)
        {
            DbHelperSQL.ExecuteSql("INSERT INTO t_BAS_MachineVATParameters (Corp, MachineID, MachineCode, ChannelNo, " + Columns + ") VALUES (@Corp, @MachineID, @MachineCode, @ChannelNo, @" + Columns.Replace(", ", ", @") + ")",
                new SqlParameter("@Corp", (object)m.Corp ?? DBNull.Value), new SqlParameter("@MachineID", m.MachineID), new SqlParameter("@MachineCode", m.MachineCode),
                new SqlParameter("@ChannelNo", m.ChannelNo), new SqlParameter("@BigMotorRPM", m.BigMotorRPM), new SqlParameter("@BigMotorHighFreouency", m.BigMotorHighFreouency),
                new SqlParameter("@BigMotorLowFreouency", m.BigMotorLowFreouency), new SqlParameter("@BigMotorReductionRatio", m.BigMotorReductionRatio),
                new SqlParameter("@SmallMotorRPM", m.SmallMotorRPM), new SqlParameter("@SmallMotorFreouency", m.SmallMotorFreouency), new SqlParameter("@SmallMotorReductionRatio", m.SmallMotorReductionRatio),
                new SqlParameter("@FirstSpeed", m.FirstSpeed), new SqlParameter("@SecondTime", m.SecondTime), new SqlParameter("@SecondSpeed", m.SecondSpeed),
                new SqlParameter("@ThirdTime", m.ThirdTime), new SqlParameter("@ThirdSpeed", m.ThirdSpeed), new SqlParameter("@InchingTime", m.InchingTime),
                new SqlParameter("@InchingSpeed", m.InchingSpeed), new SqlParameter("@FirstInertia", m.FirstInertia), new SqlParameter("@SecondInertia", m.SecondInertia),
                new SqlParameter("@ThirdInertia", m.ThirdInertia), new SqlParameter("@InchingInertia", m.InchingInertia), new SqlParameter("@BigMotorAngle", m.BigMotorAngle),
                new SqlParameter("@FirstAngle", m.FirstAngle), new SqlParameter("@SecondAngle", m.SecondAngle), new SqlParameter("@ThirdAngle", m.ThirdAngle));
        }

        /// <summary>
        /// 删除本机台该料桶的参数
        /// </summary>
        public void DeleteMachineVATParameters(MachineVATParametersModel model)
        {
            DbHelperSQL.ExecuteSql("DELETE FROM t_BAS_MachineVATParameters WHERE ChannelNo = @ChannelNo AND MachineID = @MachineID",
                new SqlParameter("@ChannelNo", model.ChannelNo), new SqlParameter("@MachineID", B_MainForm.MachineID()));
        }
    
        /// <summary>
        /// 改本机台该料桶 (ChannelNo) 的参数 (修改画面的各栏)
        /// </summary>
        public void UpdateMachineVATParameters(MachineVATParametersModel m)
        {
            string[] cols = { "BigMotorRPM", "BigMotorHighFreouency", "BigMotorLowFreouency", "BigMotorReductionRatio", "SmallMotorRPM", "SmallMotorFreouency", "SmallMotorReductionRatio",
                "FirstSpeed", "SecondSpeed", "ThirdSpeed", "InchingSpeed", "FirstAngle", "SecondAngle", "ThirdAngle", "SecondTime", "ThirdTime", "InchingTime" };
            System.Collections.Generic.List<SqlParameter> ps = new System.Collections.Generic.List<SqlParameter>();
            foreach (string c in cols)
                ps.Add(new SqlParameter("@" + c, typeof(MachineVATParametersModel).GetProperty(c).GetValue(m, null)));
            ps.Add(new SqlParameter("@ChannelNo", m.ChannelNo));
            ps.Add(new SqlParameter("@MachineID", B_MainForm.MachineID()));
            DbHelperSQL.ExecuteSql("UPDATE t_BAS_MachineVATParameters SET " + string.Join(", ", Array.ConvertAll(cols, c => c + " = @" + c)) + " WHERE ChannelNo = @ChannelNo AND MachineID = @MachineID", ps.ToArray());
        }
    }
}
