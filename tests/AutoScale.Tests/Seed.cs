using System;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using AutoScale.DAL;
using Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoScale.Tests
{
    // Rows the forms would have entered (materials, buckets, formulas, material lots), written
    // through the program's DAL. Every test uses its own machine id, codes and bucket numbers, so
    // rows left by other tests or runs don't matter.
    static class Seed
    {
        static int next = new Random().Next(1000, 9000) * 100;

        public static int Id() => Interlocked.Increment(ref next);

        public static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 10);

        public static void Exec(string sql, params object[] values)
        {
            DbHelperSQL.ExecuteSql(sql, values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray());
        }

        /// <summary>This machine: automatic line, MachineID id.</summary>
        public static int Machine(int functionType = 0)
        {
            int id = Id();
            Mtd.MachineID = id.ToString();
            Mtd.FunctionType = functionType;
            Mtd.MachineType = 12;
            return id;
        }

        public static void Material(string partNo) =>
            Exec("INSERT INTO t_BAS_Material (PartNo, PartName, ValidFlag) VALUES (@p0, @p1, 1)", partNo, "Name " + partNo);

        public static void Bucket(string bucketNo, string partNo, int machineId, int machineCode = 0) =>
            Exec("INSERT INTO t_BAS_Bucket (BucketNo, PartNo, MachineID, MachineCode, IOValue) VALUES (@p0, @p1, @p2, @p3, 1)", bucketNo, partNo, machineId, machineCode);

        /// <summary>A formula and its entries (bucket, material, g per batch, machine code); returns its GUID.</summary>
        public static string Formula(string code, string authority, string group, params (string bucket, string part, decimal grams, int machineCode)[] entries)
        {
            string guid = Guid.NewGuid().ToString();
            Exec("INSERT INTO t_BAS_Formula (GUID, FormulaCode, FormulaName, FormulaGroupNo, FormulaVersion, Authority, IsVerify) VALUES (@p0, @p1, @p2, @p3, '1', @p4, 1)",
                guid, code, "Formula " + code, group, authority);
            int channel = 0;
            foreach (var e in entries)
                Exec("INSERT INTO t_BAS_FormulaEntry (GUID, ChannelNo, BucketNo, MaterialNo, MaterialWeight, MachineCode, Speed2, Speed3, Inching, DropDiff, Tolerance) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0.2, 0.1, 0.01, 0.005, 0.002)", guid, ++channel, e.bucket, e.part, e.grams, e.machineCode);
            return guid;
        }

        /// <summary>A material lot barcode in the line stock database.</summary>
        public static void Lot(string barcode, string partNo, decimal qty, DateTime expiry) =>
            Exec("INSERT INTO LineInventory.dbo.t_BAS_MaterialBarcode (Barcode, MaterialNo, Qty, ExpiryDate) VALUES (@p0, @p1, @p2, @p3)", barcode, partNo, qty, expiry);
    }
}
