-- AWS_V5: the program's main database (SQL Server). Run on the server once, in a new
-- database named AWS_V5. Holds the tables the program's data layer (001 src/BLL, src/DAL) and
-- the clean-up dialog (003) use. Weights are kg unless a column says g; bucket numbers are
-- text such as NO.01; OrderState 1 waiting, 2 producing, 3 finished.

-- Work orders and their weighing
CREATE TABLE t_MFG_WorkOrder (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    FormulaGUID NVARCHAR(50) NULL,
    FormulaCode NVARCHAR(50) NULL,
    FormulaGUIDA NVARCHAR(50) NULL,
    ProductNo NVARCHAR(50) NULL,
    TargetBatchNum INT NOT NULL DEFAULT 0,
    FinishBatchNum INT NOT NULL DEFAULT 0,
    OrderWeight DECIMAL(18, 4) NULL,
    RejectsWeight DECIMAL(18, 4) NOT NULL DEFAULT 0,
    OrderState SMALLINT NOT NULL DEFAULT 1,
    IsJump BIT NOT NULL DEFAULT 0,
    SortID INT NOT NULL DEFAULT 0,
    MachineID INT NOT NULL DEFAULT 0,
    MachineCode INT NOT NULL DEFAULT 0,
    Authority NVARCHAR(10) NULL,
    FormDate DATETIME NULL,
    StartTime DATETIME NULL,
    EndTime DATETIME NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
-- A work order's copy of its formula entries (Authority B: this line, A: the linked A formula)
CREATE TABLE t_MFG_WorkOrderFormula (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    Authority NVARCHAR(10) NOT NULL DEFAULT 'B',
    ChannelNo NVARCHAR(20) NULL,
    ChannelNo_Sort INT NOT NULL DEFAULT 0,
    MaterialNo NVARCHAR(50) NULL,
    MaterialName NVARCHAR(100) NULL,
    MaterialWeight DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SetValue DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Speed2 DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Speed3 DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Inching DECIMAL(18, 4) NOT NULL DEFAULT 0,
    DropDiff DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Tolerance DECIMAL(18, 4) NOT NULL DEFAULT 0,
    MachineCode INT NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
-- Real-time records, one per material weighed (RecordType 0 automatic, 1 manual mode,
-- 2 online manual scale, 3 manual scale, 4 PC manual scale)
CREATE TABLE t_MFG_WeighingRecord (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    Batch INT NOT NULL DEFAULT 0,
    ChannelNo NVARCHAR(20) NULL,
    ChannelNo_Sort INT NOT NULL DEFAULT 0,
    MaterialNo NVARCHAR(50) NULL,
    MaterialName NVARCHAR(100) NULL,
    SetValue DECIMAL(18, 4) NOT NULL DEFAULT 0,
    WeighingValue DECIMAL(18, 4) NOT NULL DEFAULT 0,
    IsError INT NOT NULL DEFAULT 0,
    PrintError INT NOT NULL DEFAULT 0,
    RecordType SMALLINT NOT NULL DEFAULT 0,
    WeighingTime DATETIME NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
-- The records of a finished batch, under its completion barcode (IsOutside: weighed off the machine)
CREATE TABLE t_MFG_WeighingRecordBarcode (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    Barcode NVARCHAR(100) NULL,
    Batch INT NOT NULL DEFAULT 0,
    ChannelNo NVARCHAR(20) NULL,
    MaterialNo NVARCHAR(50) NULL,
    MaterialName NVARCHAR(100) NULL,
    SetValue DECIMAL(18, 4) NOT NULL DEFAULT 0,
    WeighingValue DECIMAL(18, 4) NOT NULL DEFAULT 0,
    IsOutside BIT NOT NULL DEFAULT 0,
    WeighingTime DATETIME NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
-- One row per finished batch
CREATE TABLE t_MFG_WorkOrderCompletionBarcode (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    ProductNo NVARCHAR(50) NULL,
    Barcode NVARCHAR(100) NULL,
    Batch INT NOT NULL DEFAULT 0,
    BatchWeight DECIMAL(18, 4) NOT NULL DEFAULT 0,
    AlarmType INT NOT NULL DEFAULT 0,
    AlarmStation NVARCHAR(100) NULL,
    OperatorID NVARCHAR(50) NULL,
    Uploaded BIT NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO

-- Materials, buckets and bucket stock
CREATE TABLE t_BAS_Material (
    id INT IDENTITY(1,1) PRIMARY KEY,
    PartNo NVARCHAR(50) NOT NULL,
    PartName NVARCHAR(100) NULL,
    PartClass NVARCHAR(50) NULL,
    Units NVARCHAR(20) NULL,
    UnitBagWeight DECIMAL(18, 4) NULL,
    UnitBarcodeWeight DECIMAL(18, 4) NULL,
    BarcodeFormat NVARCHAR(100) NULL,
    UsefulLife INT NULL,
    Notes NVARCHAR(200) NULL,
    ValidFlag BIT NOT NULL DEFAULT 1,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
-- A machine's buckets (MachineCode: the scale position on manual scale lines; IOValue: bucket type 1/0)
CREATE TABLE t_BAS_Bucket (
    id INT IDENTITY(1,1) PRIMARY KEY,
    BucketNo NVARCHAR(20) NOT NULL,
    PartNo NVARCHAR(50) NULL,
    BucketGroup NVARCHAR(20) NULL,
    MachineID INT NOT NULL DEFAULT 0,
    MachineCode INT NOT NULL DEFAULT 0,
    IOValue INT NOT NULL DEFAULT 0,
    EditTime DATETIME NULL
)
GO
-- Stock moves: a fed barcode adds its Qty, a manual scale's weighing takes its weight off
CREATE TABLE t_BAS_BucketStock (
    id INT IDENTITY(1,1) PRIMARY KEY,
    BucketNo NVARCHAR(20) NOT NULL,
    MaterialNo NVARCHAR(50) NULL,
    Barcode NVARCHAR(100) NULL,
    Qty DECIMAL(18, 3) NOT NULL DEFAULT 0,
    Validflag BIT NOT NULL DEFAULT 1,
    op1 NVARCHAR(50) NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_BAS_BucketStockAdjustment (
    id INT IDENTITY(1,1) PRIMARY KEY,
    BucketNo NVARCHAR(20) NOT NULL,
    MaterialNo NVARCHAR(50) NULL,
    Qty DECIMAL(18, 3) NOT NULL DEFAULT 0,
    AdjustTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_BAS_BucketStockWorkOrder (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    BucketNo NVARCHAR(20) NULL,
    StockType INT NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO

-- Formulas (Authority A/B) and their entries (MaterialWeight in g per batch; parameters as stored by the forms)
CREATE TABLE t_BAS_Formula (
    id INT IDENTITY(1,1) PRIMARY KEY,
    GUID NVARCHAR(50) NOT NULL,
    FormulaCode NVARCHAR(50) NOT NULL,
    FormulaName NVARCHAR(100) NULL,
    FormulaGroupNo NVARCHAR(50) NULL,
    FormulaVersion NVARCHAR(20) NULL,
    FormulaCodeA NVARCHAR(50) NULL,
    GUIDA NVARCHAR(50) NULL,
    MachineCode NVARCHAR(20) NULL,
    Authority NVARCHAR(10) NOT NULL DEFAULT 'B',
    IsVerify BIT NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE(),
    UpdateTime DATETIME NULL
)
GO
CREATE TABLE t_BAS_FormulaEntry (
    EntryID INT IDENTITY(1,1) PRIMARY KEY,
    GUID NVARCHAR(50) NOT NULL,
    ChannelNo INT NOT NULL DEFAULT 0,
    BucketNo NVARCHAR(20) NOT NULL DEFAULT '',
    MaterialNo NVARCHAR(50) NULL,
    MaterialWeight DECIMAL(18, 4) NOT NULL DEFAULT 0,
    MachineCode INT NOT NULL DEFAULT 0,
    Speed1 DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Speed2 DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Speed3 DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Inching DECIMAL(18, 4) NOT NULL DEFAULT 0,
    DropDiff DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Tolerance DECIMAL(18, 4) NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE(),
    UpdateTime DATETIME NULL
)
GO

-- Valve and motor parameters per bucket, and the templates they are taken from (SpiralType 螺旋 / 皮带)
CREATE TABLE t_BAS_MachineVATParameters (
    id INT IDENTITY(1,1) PRIMARY KEY,
    Corp NVARCHAR(50) NULL,
    MachineID INT NOT NULL DEFAULT 0,
    MachineCode INT NOT NULL DEFAULT 0,
    ChannelNo NVARCHAR(20) NOT NULL,
    BigMotorRPM INT NOT NULL DEFAULT 0,
    BigMotorHighFreouency INT NOT NULL DEFAULT 0,
    BigMotorLowFreouency INT NOT NULL DEFAULT 0,
    BigMotorReductionRatio INT NOT NULL DEFAULT 0,
    BigMotorAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SmallMotorRPM INT NOT NULL DEFAULT 0,
    SmallMotorFreouency INT NOT NULL DEFAULT 0,
    SmallMotorReductionRatio INT NOT NULL DEFAULT 0,
    FirstSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    FirstAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    FirstInertia DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondTime DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondInertia DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdTime DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdInertia DECIMAL(18, 4) NOT NULL DEFAULT 0,
    InchingSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    InchingTime DECIMAL(18, 4) NOT NULL DEFAULT 0,
    InchingInertia DECIMAL(18, 4) NOT NULL DEFAULT 0
)
GO
CREATE TABLE t_BAS_MachineVATTemplateParameters (
    id INT IDENTITY(1,1) PRIMARY KEY,
    SpiralType NVARCHAR(20) NOT NULL,
    SpiralDiameter DECIMAL(18, 4) NOT NULL DEFAULT 0,
    BigMotorRPM INT NOT NULL DEFAULT 0,
    BigMotorHighFreouency INT NOT NULL DEFAULT 0,
    BigMotorLowFreouency INT NOT NULL DEFAULT 0,
    BigMotorReductionRatio INT NOT NULL DEFAULT 0,
    BigMotorAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SmallMotorRPM INT NOT NULL DEFAULT 0,
    SmallMotorFreouency INT NOT NULL DEFAULT 0,
    SmallMotorReductionRatio INT NOT NULL DEFAULT 0,
    FirstSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    FirstAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    FirstInertia DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondTime DECIMAL(18, 4) NOT NULL DEFAULT 0,
    SecondInertia DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdAngle DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdTime DECIMAL(18, 4) NOT NULL DEFAULT 0,
    ThirdInertia DECIMAL(18, 4) NOT NULL DEFAULT 0,
    InchingSpeed DECIMAL(18, 4) NOT NULL DEFAULT 0,
    InchingTime DECIMAL(18, 4) NOT NULL DEFAULT 0,
    InchingInertia DECIMAL(18, 4) NOT NULL DEFAULT 0
)
GO
-- The templates M060's Add lists: the two kinds it saves, 螺旋 (screw) and 皮带 (belt)
INSERT INTO t_BAS_MachineVATTemplateParameters (SpiralType, SpiralDiameter, BigMotorRPM, BigMotorHighFreouency, BigMotorLowFreouency, BigMotorReductionRatio, BigMotorAngle,
    SmallMotorRPM, SmallMotorFreouency, SmallMotorReductionRatio, FirstSpeed, FirstAngle, FirstInertia, SecondSpeed, SecondAngle, SecondTime, SecondInertia,
    ThirdSpeed, ThirdAngle, ThirdTime, ThirdInertia, InchingSpeed, InchingTime, InchingInertia) VALUES
(N'螺旋', 32, 1400, 50, 10, 10, 30, 1400, 50, 30, 50, 90, 0, 30, 45, 2, 0, 10, 15, 1, 0, 5, 0.5, 0),
(N'皮带', 0, 1400, 50, 10, 10, 30, 1400, 50, 30, 50, 90, 0, 30, 45, 2, 0, 10, 15, 1, 0, 5, 0.5, 0)
GO

-- System: alarms, operation log, interface (MES) log, word bank, screen texts, menu levels,
-- factory IO configuration, default feeding parameters, barcode serials, scale checks
CREATE TABLE t_SYS_AlarmLog (
    id INT IDENTITY(1,1) PRIMARY KEY,
    AlarmCode NVARCHAR(50) NULL,
    AlarmMsg NVARCHAR(50) NULL,
    AlarmNote NVARCHAR(500) NULL,
    AlarmGroup NVARCHAR(20) NULL,
    WorkOrderNo NVARCHAR(50) NULL,
    Batch INT NOT NULL DEFAULT 0,
    AlarmTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_SYS_OperationLog (
    id INT IDENTITY(1,1) PRIMARY KEY,
    Operator NVARCHAR(50) NULL,
    OperatingForm NVARCHAR(50) NULL,
    OperatingType NVARCHAR(50) NULL,
    OperatingObject NVARCHAR(100) NULL,
    Field NVARCHAR(50) NULL,
    OldValve NVARCHAR(500) NULL,
    NewValue NVARCHAR(500) NULL,
    OperatingTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_SYS_InterfaceLog (
    id INT IDENTITY(1,1) PRIMARY KEY,
    InterfaceName NVARCHAR(50) NULL,
    WorkOrderNo NVARCHAR(50) NULL,
    Batch INT NULL,
    Barcode NVARCHAR(100) NULL,
    MaterialNo NVARCHAR(50) NULL,
    WeighingValue DECIMAL(18, 4) NULL,
    LogText NVARCHAR(MAX) NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_SYS_WordBank (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WordCode NVARCHAR(50) NOT NULL,
    WordType NVARCHAR(50) NULL,
    Language NVARCHAR(20) NOT NULL,
    WordName NVARCHAR(200) NULL,
    Sort INT NOT NULL DEFAULT 0
)
GO
-- Word bank: the date-range shortcuts of M011 and M056 (WordCode = days back, today included), the units M003's
-- material list offers and the alarm texts the 2412 lines read by code, in every language the language menu offers
-- (no default in the code)
INSERT INTO t_SYS_WordBank (WordCode, WordType, Language, WordName, Sort) VALUES
(N'1', N'DateRange', 'zh-CN', N'今天', 1),
(N'3', N'DateRange', 'zh-CN', N'最近3天', 2),
(N'7', N'DateRange', 'zh-CN', N'最近7天', 3),
(N'1', N'DateRange', 'zh-TW', N'今天', 1),
(N'3', N'DateRange', 'zh-TW', N'最近3天', 2),
(N'7', N'DateRange', 'zh-TW', N'最近7天', 3),
(N'1', N'DateRange', 'en-US', N'Today', 1),
(N'3', N'DateRange', 'en-US', N'Last 3 days', 2),
(N'7', N'DateRange', 'en-US', N'Last 7 days', 3),
(N'1', N'DateRange', 'es-ES', N'Hoy', 1),
(N'3', N'DateRange', 'es-ES', N'Últimos 3 días', 2),
(N'7', N'DateRange', 'es-ES', N'Últimos 7 días', 3),
(N'1', N'DateRange', 'id-ID', N'Hari ini', 1),
(N'3', N'DateRange', 'id-ID', N'3 hari terakhir', 2),
(N'7', N'DateRange', 'id-ID', N'7 hari terakhir', 3),
(N'1', N'DateRange', 'ko-KR', N'오늘', 1),
(N'3', N'DateRange', 'ko-KR', N'최근 3일', 2),
(N'7', N'DateRange', 'ko-KR', N'최근 7일', 3),
(N'1', N'DateRange', 'th-TH', N'วันนี้', 1),
(N'3', N'DateRange', 'th-TH', N'3 วันล่าสุด', 2),
(N'7', N'DateRange', 'th-TH', N'7 วันล่าสุด', 3),
(N'1', N'DateRange', 'vi-VN', N'Hôm nay', 1),
(N'3', N'DateRange', 'vi-VN', N'3 ngày gần đây', 2),
(N'7', N'DateRange', 'vi-VN', N'7 ngày gần đây', 3),
(N'kg', N'Units', 'zh-CN', N'kg', 1),
(N'g', N'Units', 'zh-CN', N'g', 2),
(N'kg', N'Units', 'zh-TW', N'kg', 1),
(N'g', N'Units', 'zh-TW', N'g', 2),
(N'kg', N'Units', 'en-US', N'kg', 1),
(N'g', N'Units', 'en-US', N'g', 2),
(N'kg', N'Units', 'es-ES', N'kg', 1),
(N'g', N'Units', 'es-ES', N'g', 2),
(N'kg', N'Units', 'id-ID', N'kg', 1),
(N'g', N'Units', 'id-ID', N'g', 2),
(N'kg', N'Units', 'ko-KR', N'kg', 1),
(N'g', N'Units', 'ko-KR', N'g', 2),
(N'kg', N'Units', 'th-TH', N'kg', 1),
(N'g', N'Units', 'th-TH', N'g', 2),
(N'kg', N'Units', 'vi-VN', N'kg', 1),
(N'g', N'Units', 'vi-VN', N'g', 2),
(N'AE011', N'Alarm', 'zh-CN', N'11#秤体异常', 0),
(N'AE012', N'Alarm', 'zh-CN', N'12#秤体异常', 0),
(N'AE011', N'Alarm', 'zh-TW', N'11#秤體異常', 0),
(N'AE012', N'Alarm', 'zh-TW', N'12#秤體異常', 0),
(N'AE011', N'Alarm', 'en-US', N'Scale 11 fault', 0),
(N'AE012', N'Alarm', 'en-US', N'Scale 12 fault', 0),
(N'AE011', N'Alarm', 'es-ES', N'Fallo de la báscula 11', 0),
(N'AE012', N'Alarm', 'es-ES', N'Fallo de la báscula 12', 0),
(N'AE011', N'Alarm', 'id-ID', N'Timbangan 11 tidak normal', 0),
(N'AE012', N'Alarm', 'id-ID', N'Timbangan 12 tidak normal', 0),
(N'AE011', N'Alarm', 'ko-KR', N'11번 저울 이상', 0),
(N'AE012', N'Alarm', 'ko-KR', N'12번 저울 이상', 0),
(N'AE011', N'Alarm', 'th-TH', N'ตาชั่ง 11 ผิดปกติ', 0),
(N'AE012', N'Alarm', 'th-TH', N'ตาชั่ง 12 ผิดปกติ', 0),
(N'AE011', N'Alarm', 'vi-VN', N'Cân 11 bất thường', 0),
(N'AE012', N'Alarm', 'vi-VN', N'Cân 12 bất thường', 0)
GO
CREATE TABLE t_SYS_MultiLanguage (
    id INT IDENTITY(1,1) PRIMARY KEY,
    FormName NVARCHAR(100) NOT NULL,
    ControlName NVARCHAR(100) NOT NULL,
    Language NVARCHAR(20) NOT NULL,
    ControlText NVARCHAR(500) NULL
)
GO
-- Screen texts the code looks up by fixed code: the IsError texts of the scale-check reports (M054, M058) and
-- the reports M055 lists (the tables of XML/ReportColumnDisplay.xml), in every language the language menu offers
-- (no default in the code); the messages whose default in the code is Chinese, in zh-CN
INSERT INTO t_SYS_MultiLanguage (FormName, ControlName, Language, ControlText) VALUES
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'zh-CN', N'超差'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'zh-CN', N'合格'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'zh-TW', N'超差'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'zh-TW', N'合格'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'en-US', N'Out of tolerance'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'en-US', N'Within tolerance'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'es-ES', N'Fuera de tolerancia'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'es-ES', N'Dentro de tolerancia'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'id-ID', N'Di luar toleransi'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'id-ID', N'Dalam toleransi'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'ko-KR', N'허용오차 초과'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'ko-KR', N'허용오차 이내'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'th-TH', N'เกินค่าคลาดเคลื่อน'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'th-TH', N'อยู่ในเกณฑ์'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1168', 'vi-VN', N'Vượt dung sai'),
(N'frm_Rpt_RdlcEmptyBucketCheckScaleRecord', N'W1169', 'vi-VN', N'Trong dung sai'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'zh-CN', N'超差'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'zh-CN', N'合格'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'zh-TW', N'超差'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'zh-TW', N'合格'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'en-US', N'Out of tolerance'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'en-US', N'Within tolerance'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'es-ES', N'Fuera de tolerancia'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'es-ES', N'Dentro de tolerancia'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'id-ID', N'Di luar toleransi'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'id-ID', N'Dalam toleransi'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'ko-KR', N'허용오차 초과'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'ko-KR', N'허용오차 이내'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'th-TH', N'เกินค่าคลาดเคลื่อน'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'th-TH', N'อยู่ในเกณฑ์'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1168', 'vi-VN', N'Vượt dung sai'),
(N'frm_Rpt_RdlcAutoCheckScaleRecord', N'W1169', 'vi-VN', N'Trong dung sai'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'zh-CN', N'完成工单'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'zh-TW', N'完成工單'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'en-US', N'Finished work orders'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'es-ES', N'Órdenes de trabajo terminadas'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'id-ID', N'Perintah kerja selesai'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'ko-KR', N'완료된 작업지시'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'th-TH', N'ใบสั่งงานที่เสร็จแล้ว'),
(N'frm_ReportView', N'frm_FinishWorkOrderdgvWo', 'vi-VN', N'Lệnh sản xuất đã hoàn thành'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'zh-CN', N'条码补印'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'zh-TW', N'條碼補印'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'en-US', N'Barcode reprint'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'es-ES', N'Reimpresión de códigos de barras'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'id-ID', N'Cetak ulang barcode'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'ko-KR', N'바코드 재인쇄'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'th-TH', N'พิมพ์บาร์โค้ดซ้ำ'),
(N'frm_ReportView', N'frm_PrintBarcodedgvWeighing', 'vi-VN', N'In lại mã vạch'),
(N'frm_FinishWorkOrder', N'W0140', 'zh-CN', N'导出成功'),
(N'frm_MaterialAndBucket', N'W0172', 'zh-CN', N'执行失败!'),
(N'frm_MaterialAndBucket', N'W0018', 'zh-CN', N'各料桶中有重复料号'),
(N'frm_MaterialAndBucket', N'W0674', 'zh-CN', N'料桶[{0}]中料号[{1}]还有存量，若存档存量将被清零，确认存档？'),
(N'frm_WorkOrderAdd_B', N'W0120', 'zh-CN', N'批数格式必须为数字格式'),
(N'frm_WorkOrderAdd_B', N'W0753', 'zh-CN', N'配方中至少包含一个微磅原料'),
(N'frm_WorkOrderAdd_B', N'W0973', 'zh-CN', N'配方中至少包含一种原料'),
(N'frm_ModifyParameter', N'W0048', 'zh-CN', N'请输入二段速'),
(N'frm_ModifyParameter', N'W0049', 'zh-CN', N'请输入三段速'),
(N'frm_ModifyParameter', N'W0050', 'zh-CN', N'请输入超差'),
(N'frm_ModifyParameter', N'W0051', 'zh-CN', N'请输入落差'),
(N'frm_ModifyParameter', N'W0052', 'zh-CN', N'请输入寸动'),
(N'frm_ModifyParameter', N'W0164', 'zh-CN', N'三段速不可大于二段速'),
(N'frm_SystemConfig', N'W0140', 'zh-CN', N'执行成功'),
(N'frm_SystemConfig', N'W0172', 'zh-CN', N'执行失败'),
(N'frm_SystemConfig', N'A0027', 'zh-CN', N'{0}必须为数字格式！'),
(N'frm_FormulaAdd_B', N'W0055', 'zh-CN', N'请输入配方编号'),
(N'frm_FormulaAdd_B', N'W0820', 'zh-CN', N'配方编号只能包含字母、数字、中线和下划线且必须以字母或数字开头'),
(N'frm_FormulaAdd_B', N'W0056', 'zh-CN', N'该配方编号已存在,无法重复增加!')
GO
CREATE TABLE t_SYS_MenuLevel (
    id INT IDENTITY(1,1) PRIMARY KEY,
    MenuName NVARCHAR(100) NOT NULL,
    MenuHeader NVARCHAR(100) NULL,
    LevelID INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE t_SYS_IOConfig (
    id INT IDENTITY(1,1) PRIMARY KEY,
    IOType NVARCHAR(50) NOT NULL,
    IOName NVARCHAR(100) NULL,
    IOAddress NVARCHAR(50) NULL,
    IOValue BIT NOT NULL DEFAULT 0,
    UpdateTime DATETIME NULL
)
GO
CREATE TABLE t_SYS_MachineParameters (
    pid INT IDENTITY(1,1) PRIMARY KEY,
    Speed2 DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Speed3 DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Inching DECIMAL(18, 4) NOT NULL DEFAULT 0,
    DropDiff DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Tolerance DECIMAL(18, 4) NOT NULL DEFAULT 0,
    UpdateTime DATETIME NULL
)
GO
CREATE TABLE t_SYS_BarcodeSerial (
    id INT IDENTITY(1,1) PRIMARY KEY,
    SerialName NVARCHAR(50) NOT NULL,
    SerialDate NVARCHAR(10) NOT NULL,
    SerialNo INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE t_SYS_AutoCheckScaleRecord (
    id INT IDENTITY(1,1) PRIMARY KEY,
    ScaleNo INT NOT NULL,
    SetValue DECIMAL(18, 4) NOT NULL DEFAULT 0,
    Tolerance DECIMAL(18, 4) NOT NULL DEFAULT 0,
    RealValue DECIMAL(18, 4) NOT NULL DEFAULT 0,
    StartTime DATETIME NULL,
    EndTime DATETIME NULL,
    IsError BIT NOT NULL DEFAULT 0,
    Abnormal BIT NOT NULL DEFAULT 0,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_SYS_ScaleCheckRecord (
    id INT IDENTITY(1,1) PRIMARY KEY,
    ScaleNo NVARCHAR(20) NULL,
    Tolerance NVARCHAR(50) NULL,
    StandardValue NVARCHAR(50) NULL,
    RealValue NVARCHAR(50) NULL,
    StartTime DATETIME NULL,
    EndTime DATETIME NULL
)
GO
-- ==== UserAuthority: users, groups, menus and rights (begin) ====
CREATE TABLE t_UA_Menu (
    MenuNo NVARCHAR(20) NOT NULL PRIMARY KEY,
    ParentNo NVARCHAR(20) NOT NULL DEFAULT '',
    Sort INT NOT NULL DEFAULT 0,
    IsShow BIT NOT NULL DEFAULT 1
)
GO
CREATE TABLE t_UA_MenuText (
    MenuNo NVARCHAR(20) NOT NULL,
    LanguageCode NVARCHAR(10) NOT NULL,
    MenuText NVARCHAR(100) NOT NULL,
    PRIMARY KEY (MenuNo, LanguageCode)
)
GO
CREATE TABLE t_UA_MenuAuth (
    MenuNo NVARCHAR(20) NOT NULL,
    AuthNo NVARCHAR(20) NOT NULL,
    AuthName NVARCHAR(50) NOT NULL,
    PRIMARY KEY (MenuNo, AuthNo)
)
GO
CREATE TABLE t_UA_Group (
    GroupNo NVARCHAR(20) NOT NULL PRIMARY KEY,
    GroupName NVARCHAR(50) NOT NULL
)
GO
CREATE TABLE t_UA_User (
    UserName NVARCHAR(20) NOT NULL PRIMARY KEY,
    NickName NVARCHAR(50) NOT NULL,
    Password NVARCHAR(64) NOT NULL,
    FingerID INT NULL
)
GO
CREATE TABLE t_UA_UserGroup (
    UserName NVARCHAR(20) NOT NULL PRIMARY KEY,
    GroupNo NVARCHAR(20) NOT NULL
)
GO
CREATE TABLE t_UA_GroupMenu (
    GroupNo NVARCHAR(20) NOT NULL,
    MenuNo NVARCHAR(20) NOT NULL,
    PRIMARY KEY (GroupNo, MenuNo)
)
GO
CREATE TABLE t_UA_GroupAuth (
    GroupNo NVARCHAR(20) NOT NULL,
    MenuNo NVARCHAR(20) NOT NULL,
    AuthNo NVARCHAR(20) NOT NULL,
    PRIMARY KEY (GroupNo, MenuNo, AuthNo)
)
GO
-- Menus (MG..: menu groups; M037: the buttons' rights, not shown) and their texts (a language without a text shows en-US)
INSERT INTO t_UA_Menu (MenuNo, ParentNo, Sort, IsShow) VALUES
(N'MG01', '', 1, 1),
(N'M003', N'MG01', 1, 1),
(N'M046', N'MG01', 2, 1),
(N'M004', N'MG01', 3, 1),
(N'M075', N'MG01', 4, 1),
(N'M043', N'MG01', 5, 1),
(N'M051', N'MG01', 6, 1),
(N'M052', N'MG01', 7, 1),
(N'M032', N'MG01', 8, 1),
(N'M031', N'MG01', 9, 1),
(N'M005', N'MG01', 10, 1),
(N'MG02', '', 2, 1),
(N'M007', N'MG02', 1, 1),
(N'M008', N'MG02', 2, 1),
(N'M041', N'MG02', 3, 1),
(N'M070', N'MG02', 4, 1),
(N'M056', N'MG02', 5, 1),
(N'M073', N'MG02', 6, 1),
(N'MG03', '', 3, 1),
(N'M010', N'MG03', 1, 1),
(N'M011', N'MG03', 2, 1),
(N'M044', N'MG03', 3, 1),
(N'MG04', '', 4, 1),
(N'M040', N'MG04', 1, 1),
(N'M013', N'MG04', 2, 1),
(N'M014', N'MG04', 3, 1),
(N'M015', N'MG04', 4, 1),
(N'M016', N'MG04', 5, 1),
(N'M017', N'MG04', 6, 1),
(N'M018', N'MG04', 7, 1),
(N'M019', N'MG04', 8, 1),
(N'M020', N'MG04', 9, 1),
(N'M054', N'MG04', 10, 1),
(N'M058', N'MG04', 11, 1),
(N'M072', N'MG04', 12, 1),
(N'M047', N'MG04', 13, 1),
(N'M055', N'MG04', 14, 1),
(N'MG05', '', 5, 1),
(N'M029', N'MG05', 1, 1),
(N'M030', N'MG05', 2, 1),
(N'M076', N'MG05', 3, 1),
(N'M077', N'MG05', 4, 1),
(N'M060', N'MG05', 5, 1),
(N'M074', N'MG05', 6, 1),
(N'M045', N'MG05', 7, 1),
(N'M050', N'MG05', 8, 1),
(N'MG06', '', 6, 1),
(N'M024', N'MG06', 1, 1),
(N'M025', N'MG06', 2, 1),
(N'M026', N'MG06', 3, 1),
(N'M027', N'MG06', 4, 1),
(N'M028', N'MG06', 5, 1),
(N'M053', N'MG06', 6, 1),
(N'M061', N'MG06', 7, 1),
(N'M062', N'MG06', 8, 1),
(N'MG07', '', 7, 1),
(N'M022', N'MG07', 1, 1),
(N'M038', N'MG07', 2, 1),
(N'M034', N'MG07', 3, 1),
(N'M039', N'MG07', 4, 1),
(N'M035', N'MG07', 5, 1),
(N'M042', N'MG07', 6, 1),
(N'M069', N'MG07', 7, 1),
(N'M037', '', 90, 0)
GO
INSERT INTO t_UA_MenuText (MenuNo, LanguageCode, MenuText) VALUES
(N'MG01', 'zh-CN', N'基础资料'),
(N'MG01', 'zh-TW', N'基礎資料'),
(N'MG01', 'en-US', N'Base Data'),
(N'M003', 'zh-CN', N'原料仓设定'),
(N'M003', 'zh-TW', N'原料倉設定'),
(N'M003', 'en-US', N'Material and Bucket'),
(N'M046', 'zh-CN', N'物料维护'),
(N'M046', 'zh-TW', N'物料維護'),
(N'M046', 'en-US', N'Materials'),
(N'M004', 'zh-CN', N'配方设定'),
(N'M004', 'zh-TW', N'配方設定'),
(N'M004', 'en-US', N'Formulas'),
(N'M075', 'zh-CN', N'配方维护'),
(N'M075', 'zh-TW', N'配方維護'),
(N'M075', 'en-US', N'Formula Maintenance'),
(N'M043', 'zh-CN', N'配方群组'),
(N'M043', 'zh-TW', N'配方群組'),
(N'M043', 'en-US', N'Formula Groups'),
(N'M051', 'zh-CN', N'班组'),
(N'M051', 'zh-TW', N'班組'),
(N'M051', 'en-US', N'Teams'),
(N'M052', 'zh-CN', N'班次'),
(N'M052', 'zh-TW', N'班次'),
(N'M052', 'en-US', N'Shifts'),
(N'M032', 'zh-CN', N'登入'),
(N'M032', 'zh-TW', N'登入'),
(N'M032', 'en-US', N'Log In'),
(N'M031', 'zh-CN', N'登出'),
(N'M031', 'zh-TW', N'登出'),
(N'M031', 'en-US', N'Log Out'),
(N'M005', 'zh-CN', N'结束程序'),
(N'M005', 'zh-TW', N'結束程式'),
(N'M005', 'en-US', N'Exit'),
(N'MG02', 'zh-CN', N'原料管理'),
(N'MG02', 'zh-TW', N'原料管理'),
(N'MG02', 'en-US', N'Material'),
(N'M007', 'zh-CN', N'原料条码'),
(N'M007', 'zh-TW', N'原料條碼'),
(N'M007', 'en-US', N'Material Barcodes'),
(N'M008', 'zh-CN', N'原料桶调整'),
(N'M008', 'zh-TW', N'原料桶調整'),
(N'M008', 'en-US', N'Bucket Stock Adjustment'),
(N'M041', 'zh-CN', N'成套加料仓备料'),
(N'M041', 'zh-TW', N'成套加料倉備料'),
(N'M041', 'en-US', N'Tank Storage'),
(N'M070', 'zh-CN', N'料桶参数设定'),
(N'M070', 'zh-TW', N'料桶參數設定'),
(N'M070', 'en-US', N'Bucket Parameters'),
(N'M056', 'zh-CN', N'打印条码'),
(N'M056', 'zh-TW', N'列印條碼'),
(N'M056', 'en-US', N'Print Barcode'),
(N'M073', 'zh-CN', N'条码打印开关'),
(N'M073', 'zh-TW', N'條碼列印開關'),
(N'M073', 'en-US', N'Barcode Printing On/Off'),
(N'MG03', 'zh-CN', N'生产管理'),
(N'MG03', 'zh-TW', N'生產管理'),
(N'MG03', 'en-US', N'Production'),
(N'M010', 'zh-CN', N'订单排程'),
(N'M010', 'zh-TW', N'訂單排程'),
(N'M010', 'en-US', N'Work Orders'),
(N'M011', 'zh-CN', N'完成订单'),
(N'M011', 'zh-TW', N'完成訂單'),
(N'M011', 'en-US', N'Finished Work Orders'),
(N'M044', 'zh-CN', N'接口操作日志'),
(N'M044', 'zh-TW', N'介面操作日誌'),
(N'M044', 'en-US', N'Interface Log'),
(N'MG04', 'zh-CN', N'报表'),
(N'MG04', 'zh-TW', N'報表'),
(N'MG04', 'en-US', N'Reports'),
(N'M040', 'zh-CN', N'批次报工'),
(N'M040', 'zh-TW', N'批次報工'),
(N'M040', 'en-US', N'Batch Report'),
(N'M013', 'zh-CN', N'称量纪录查询'),
(N'M013', 'zh-TW', N'稱量紀錄查詢'),
(N'M013', 'en-US', N'Weighing Records'),
(N'M014', 'zh-CN', N'条码称量'),
(N'M014', 'zh-TW', N'條碼稱量'),
(N'M014', 'en-US', N'Barcode Weighing'),
(N'M015', 'zh-CN', N'错误履历查询'),
(N'M015', 'zh-TW', N'錯誤履歷查詢'),
(N'M015', 'en-US', N'Error Log'),
(N'M016', 'zh-CN', N'原料桶调整纪录查询'),
(N'M016', 'zh-TW', N'原料桶調整紀錄查詢'),
(N'M016', 'en-US', N'Bucket Stock Adjustment Records'),
(N'M017', 'zh-CN', N'作业配备分析'),
(N'M017', 'zh-TW', N'作業配備分析'),
(N'M017', 'en-US', N'Work Order Cost Analysis'),
(N'M018', 'zh-CN', N'原料桶进库纪录查询'),
(N'M018', 'zh-TW', N'原料桶進庫紀錄查詢'),
(N'M018', 'en-US', N'Bucket Stock-In Records'),
(N'M019', 'zh-CN', N'原料消耗查询'),
(N'M019', 'zh-TW', N'原料消耗查詢'),
(N'M019', 'en-US', N'Material Consumption'),
(N'M020', 'zh-CN', N'手动称量查询'),
(N'M020', 'zh-TW', N'手動稱量查詢'),
(N'M020', 'en-US', N'Manual Weighing Inquiry'),
(N'M054', 'zh-CN', N'空桶核秤记录'),
(N'M054', 'zh-TW', N'空桶核秤記錄'),
(N'M054', 'en-US', N'Empty Bucket Check Records'),
(N'M058', 'zh-CN', N'秤差数据统计报表'),
(N'M058', 'zh-TW', N'秤差數據統計報表'),
(N'M058', 'en-US', N'Auto Check Scale Records'),
(N'M072', 'zh-CN', N'操作日志'),
(N'M072', 'zh-TW', N'操作日誌'),
(N'M072', 'en-US', N'Operation Log'),
(N'M047', 'zh-CN', N'数据分析'),
(N'M047', 'zh-TW', N'數據分析'),
(N'M047', 'en-US', N'Data Analysis'),
(N'M055', 'zh-CN', N'报表查看'),
(N'M055', 'zh-TW', N'報表查看'),
(N'M055', 'en-US', N'Report View'),
(N'MG05', 'zh-CN', N'系统设定'),
(N'MG05', 'zh-TW', N'系統設定'),
(N'MG05', 'en-US', N'System'),
(N'M029', 'zh-CN', N'系统参数设定'),
(N'M029', 'zh-TW', N'系統參數設定'),
(N'M029', 'en-US', N'System Parameters'),
(N'M030', 'zh-CN', N'设备参数设定'),
(N'M030', 'zh-TW', N'設備參數設定'),
(N'M030', 'en-US', N'Factory Parameters'),
(N'M076', 'zh-CN', N'报警上传'),
(N'M076', 'zh-TW', N'警報上傳'),
(N'M076', 'en-US', N'Alarm Upload'),
(N'M077', 'zh-CN', N'IO状态'),
(N'M077', 'zh-TW', N'IO狀態'),
(N'M077', 'en-US', N'IO State'),
(N'M060', 'zh-CN', N'料桶默认参数'),
(N'M060', 'zh-TW', N'料桶預設參數'),
(N'M060', 'en-US', N'Machine VAT Parameters'),
(N'M074', 'zh-CN', N'机台配置'),
(N'M074', 'zh-TW', N'機台配置'),
(N'M074', 'en-US', N'Machine Configuration'),
(N'M045', 'zh-CN', N'PC备份还原'),
(N'M045', 'zh-TW', N'PC備份還原'),
(N'M045', 'en-US', N'PC Backup and Restore'),
(N'M050', 'zh-CN', N'数据清理'),
(N'M050', 'zh-TW', N'數據清理'),
(N'M050', 'en-US', N'Database Clean-up'),
(N'MG06', 'zh-CN', N'语言'),
(N'MG06', 'zh-TW', N'語言'),
(N'MG06', 'en-US', N'Language'),
(N'M024', 'en-US', N'简体中文'),
(N'M025', 'en-US', N'繁體中文'),
(N'M026', 'en-US', N'English'),
(N'M027', 'en-US', N'Bahasa Indonesia'),
(N'M028', 'en-US', N'Tiếng Việt'),
(N'M053', 'en-US', N'ภาษาไทย'),
(N'M061', 'en-US', N'한국어'),
(N'M062', 'en-US', N'Español'),
(N'MG07', 'zh-CN', N'用户权限'),
(N'MG07', 'zh-TW', N'使用者權限'),
(N'MG07', 'en-US', N'Users'),
(N'M022', 'zh-CN', N'密码修改'),
(N'M022', 'zh-TW', N'密碼修改'),
(N'M022', 'en-US', N'Change Password'),
(N'M038', 'zh-CN', N'用户维护'),
(N'M038', 'zh-TW', N'使用者維護'),
(N'M038', 'en-US', N'Users'),
(N'M034', 'zh-CN', N'用户群组维护'),
(N'M034', 'zh-TW', N'使用者群組維護'),
(N'M034', 'en-US', N'User Groups'),
(N'M039', 'zh-CN', N'用户群组适配'),
(N'M039', 'zh-TW', N'使用者群組適配'),
(N'M039', 'en-US', N'User Group Mapping'),
(N'M035', 'zh-CN', N'用户群组授权'),
(N'M035', 'zh-TW', N'使用者群組授權'),
(N'M035', 'en-US', N'Group Rights'),
(N'M042', 'zh-CN', N'菜单初始化'),
(N'M042', 'zh-TW', N'選單初始化'),
(N'M042', 'en-US', N'Menu Initialization'),
(N'M069', 'zh-CN', N'指纹管理'),
(N'M069', 'zh-TW', N'指紋管理'),
(N'M069', 'en-US', N'Fingerprints'),
(N'M037', 'zh-CN', N'按钮权限'),
(N'M037', 'zh-TW', N'按鈕權限'),
(N'M037', 'en-US', N'Button Rights')
GO
INSERT INTO t_UA_MenuAuth (MenuNo, AuthNo, AuthName) VALUES
(N'M003', N'A', N'新增'),
(N'M003', N'D', N'删除'),
(N'M003', N'S', N'保存'),
(N'M010', N'A', N'新增'),
(N'M010', N'D', N'删除'),
(N'M010', N'S', N'保存'),
(N'M010', N'FD', N'配方明细'),
(N'M034', N'A', N'新增'),
(N'M034', N'D', N'删除'),
(N'M034', N'S', N'保存'),
(N'M038', N'A', N'新增'),
(N'M038', N'D', N'删除'),
(N'M038', N'S', N'保存'),
(N'M037', N'Reset', N'复位'),
(N'M037', N'Switch', N'切单'),
(N'M037', N'Finish', N'结单'),
(N'M037', N'FMonit', N'加料仓监控'),
(N'M037', N'WMonit', N'称量监控'),
(N'M037', N'MeterOver', N'超量')
GO
-- ADMIN holds every menu and right; DEFAULT (nobody logged in) may log in, change the language and exit.
-- User admin, password admin (stored as its SHA-256): change it after the first login (menu M022).
INSERT INTO t_UA_Group (GroupNo, GroupName) VALUES (N'ADMIN', N'管理员'), (N'DEFAULT', N'未登录')
GO
INSERT INTO t_UA_User (UserName, NickName, Password) VALUES (N'admin', N'管理员', N'8c6976e5b5410415bde908bd4dee15dfb167a9c873fc4bb8a81f6f2ab448a918')
GO
INSERT INTO t_UA_UserGroup (UserName, GroupNo) VALUES (N'admin', N'ADMIN')
GO
INSERT INTO t_UA_GroupMenu (GroupNo, MenuNo) SELECT N'ADMIN', MenuNo FROM t_UA_Menu
GO
INSERT INTO t_UA_GroupAuth (GroupNo, MenuNo, AuthNo) SELECT N'ADMIN', MenuNo, AuthNo FROM t_UA_MenuAuth
GO
INSERT INTO t_UA_GroupMenu (GroupNo, MenuNo) VALUES
(N'DEFAULT', N'MG01'),
(N'DEFAULT', N'M032'),
(N'DEFAULT', N'M005'),
(N'DEFAULT', N'MG06'),
(N'DEFAULT', N'M024'),
(N'DEFAULT', N'M025'),
(N'DEFAULT', N'M026'),
(N'DEFAULT', N'M027'),
(N'DEFAULT', N'M028'),
(N'DEFAULT', N'M053'),
(N'DEFAULT', N'M061'),
(N'DEFAULT', N'M062')
GO
-- ==== UserAuthority (end) ====
