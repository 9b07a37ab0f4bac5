using System;
using System.Text;

namespace ModbusTCP
{
    /// <summary>
    /// Modbus 数据表中的一项: IOAddress 为协议地址 (0 起, 十进制).
    /// 位表 (线圈、离散输入) 用 BitValue; 寄存器表按 DataType 占寄存器:
    /// INT 与 STRING (两个字符, 先者在高字节) 一个, DINT 与 REAL 两个 (高字在前).
    /// </summary>
    public class IOModel
    {
        public string Title { get; set; }
        public string IOAddress { get; set; }
        public string DataType { get; set; }
        public bool BitValue { get; set; }
        /// <summary>该项所占的寄存器</summary>
        public ushort[] Registers { get; private set; }

        public IOModel(string Title, string IOAddress, string DataType)
        {
            this.Title = Title;
            this.IOAddress = IOAddress;
            this.DataType = DataType;
            Registers = new ushort[DataType == "DINT" || DataType == "REAL" ? 2 : 1];
        }

        public short Int16Value
        {
            get { return (short)Registers[0]; }
            set { Registers[0] = (ushort)value; }
        }

        public int IntValue
        {
            get { return Registers.Length == 2 ? Registers[0] << 16 | Registers[1] : (short)Registers[0]; }
            set
            {
                if (Registers.Length == 2) Registers[0] = (ushort)(value >> 16);
                Registers[Registers.Length - 1] = (ushort)value;
            }
        }

        public float FloatValue
        {
            get { return BitConverter.ToSingle(BitConverter.GetBytes(IntValue), 0); }
            set { IntValue = BitConverter.ToInt32(BitConverter.GetBytes(value), 0); }
        }

        public string StringValue
        {
            get { return Encoding.ASCII.GetString(new[] { (byte)(Registers[0] >> 8), (byte)Registers[0] }).TrimEnd('\0'); }
            set { Registers[0] = (ushort)((value.Length > 0 ? value[0] << 8 : 0) | (value.Length > 1 ? value[1] : 0)); }
        }
    }
}
