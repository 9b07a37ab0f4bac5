namespace DeviceService
{
    /// <summary>
    /// 永宏 (Fatek) 命令码: 每个名称的值即它所代表的 Fatek 命令 (0x44 读连续位 ... 0x4E 回路测试).
    /// FatekProtocolYH 按所调方法与地址发出命令: 位地址 (X/Y/M/S/T/C) 用 44/45, 寄存器地址用 46/47
    /// (PLC 对另一种只答格式错误), 混合读写 48/49, 回路测试 4E.
    /// </summary>
    public enum CommandCode
    {
        // 0x44 读取连续位
        Read_01_Series = 0x44, ReadBit = 0x44, READBIT = 0x44, RB = 0x44, DRB = 0x44, Busy4 = 0x44, STL = 0x44,
        ReadSeriesDiscrete = 0x44, ReadContinuousDiscrete = 0x44, Read44FUpToPC = 0x44, M = 0x44, RR = 0x44,

        // 0x45 写入连续位
        Force_ON = 0x45, Force_Set_Bit = 0x45, IsOn = 0x45, Control_Code_ON = 0x45, OutputStatus = 0x45,
        WriteBit = 0x45, WriteSeriesDiscrete = 0x45, Write_multiple_M = 0x45, SingleWiring = 0x45, RdM = 0x45,
        RandomWrite_SinglePort = 0x45, RealTimeWrite = 0x45, COMWR = 0x45, Bit4 = 0x45,

        // 0x46 读取连续寄存器
        Read = 0x46, RD = 0x46, ReadD = 0x46, ReadDoublewordDataAddress = 0x46, READREGISTERS = 0x46,
        ReadSeries = 0x46, SeriesRead = 0x46, ReadSeriesPointCommand = 0x46, RealTimeRead = 0x46, DRD = 0x46,
        D00 = 0x46, AB_ReadData = 0x46, YH_SD16 = 0x46, YH_SD32 = 0x46, 读站状态 = 0x46,

        // 0x47 写入连续寄存器
        D = 0x47, RC = 0x47, RW = 0x47, BWR = 0x47, COMWRB = 0x47, InputWordParameter = 0x47, NW = 0x47,
        ReadAndWrite = 0x47, WriteDWord = 0x47, WriteSeries = 0x47, WriteSeriesData = 0x47,
        WriteSeriesRegister = 0x47, NEW_WRITE_SERIES_REGISTER = 0x47, FILLREGISTERS = 0x47,
        YH_RSD16 = 0x47, YH_RSD32 = 0x47,

        // 0x48 混合读取 (位与寄存器)
        ReadMixData = 0x48, ReadMixedData = 0x48, MixedRead = 0x48, GetMixedContact = 0x48, COMRDD = 0x48,
        ER = 0x48, MRD = 0x48, PLC_READ = 0x48, R = 0x48, READ_MULTIPLE_CONTACT = 0x48, R_C_STATUS = 0x48,
        R_MIX_DATA = 0x48, ReadRegister = 0x48, X0 = 0x48, AB_ReadMixedData = 0x48, _0x30 = 0x48,

        // 0x49 混合写入 (位与寄存器)
        WriteMixData = 0x49, WriteMixedData = 0x49, MixedWrite = 0x49, WR = 0x49, W = 0x49, ForceSingleBit = 0x49,
        Force_Off = 0x49, MD = 0x49, W_CONT_STATUS = 0x49, WriteMixedPoint = 0x49, WriteMixedPointCommand = 0x49,
        Write49FDown = 0x49, M1_8 = 0x49, Mixed_Write_Code = 0x49, OutIn = 0x49, SetMixedDataReg = 0x49,
        FORCE_MULTIPLE_HOLDING_REGISTER = 0x49, BWOT = 0x49, WDD = 0x49, RandomWrite_MultiPort = 0x49,
        PLC_WRITE_MIX = 0x49, WRITE_CONTACT = 0x49, WRITE_MIXED_COIL_AND_DATA_REGISTER = 0x49, W_MIX_DATA = 0x49,
        X1 = 0x49, _0x31 = 0x49, 批量寄存器写入 = 0x49, 通讯对象存储器字数据 = 0x49,

        // 0x4E 回路测试
        LoopBack = 0x4E, LOOPBACK = 0x4E, PLC_LOOPBACK = 0x4E, Check = 0x4E, G = 0x4E, Other = 0x4E,
    }
}
