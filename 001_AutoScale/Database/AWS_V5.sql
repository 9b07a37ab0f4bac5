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
CREATE TABLE t_SYS_MultiLanguage (
    id INT IDENTITY(1,1) PRIMARY KEY,
    FormName NVARCHAR(100) NOT NULL,
    ControlName NVARCHAR(100) NOT NULL,
    Language NVARCHAR(20) NOT NULL,
    ControlText NVARCHAR(500) NULL
)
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
