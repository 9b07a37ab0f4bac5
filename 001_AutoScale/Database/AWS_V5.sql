-- AWS_V5: the program's main database (SQL Server). Run on the server once, in a new
-- database named AWS_V5. Holds the tables the program and the clean-up dialog (003) use.

CREATE TABLE t_MFG_WorkOrder (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    FormulaCode NVARCHAR(50) NULL,
    TargetBatchNum INT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_MFG_WorkOrderFormula (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_MFG_WeighingRecord (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_MFG_WeighingRecordBarcode (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_MFG_WorkOrderCompletionBarcode (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_BAS_BucketStock (
    id INT IDENTITY(1,1) PRIMARY KEY,
    BucketNo NVARCHAR(20) NOT NULL,
    MaterialNo NVARCHAR(50) NULL,
    Qty DECIMAL(18, 3) NOT NULL DEFAULT 0,
    Validflag BIT NOT NULL DEFAULT 1,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_BAS_BucketStockAdjustment (
    id INT IDENTITY(1,1) PRIMARY KEY,
    BucketNo NVARCHAR(20) NOT NULL,
    AdjustTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_BAS_BucketStockWorkOrder (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    BucketNo NVARCHAR(20) NULL
)
GO
CREATE TABLE t_SYS_AlarmLog (
    id INT IDENTITY(1,1) PRIMARY KEY,
    AlarmCode NVARCHAR(50) NULL,
    AlarmTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_SYS_InterfaceLog (
    id INT IDENTITY(1,1) PRIMARY KEY,
    LogText NVARCHAR(MAX) NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
