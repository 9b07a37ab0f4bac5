-- AMMWS: the line's manufacturing database (SQL Server), with the tables the clean-up dialog
-- (003) always clears. Run on the server once, in a new database named AMMWS.

CREATE TABLE t_MFG_WorkOrder (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_MFG_WorkOrderFormula (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL
)
GO
CREATE TABLE t_MFG_WorkOrderProcess (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL
)
GO
CREATE TABLE t_MFG_WorkOrderBlowdownRouting (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL
)
GO
CREATE TABLE t_MFG_WeighingRecord (
    id INT IDENTITY(1,1) PRIMARY KEY,
    WorkOrderNo NVARCHAR(50) NOT NULL,
    WeighTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_MFG_WeighingRecordBarcode (
    id INT IDENTITY(1,1) PRIMARY KEY,
    Barcode NVARCHAR(100) NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_MFG_WorkOrderCompletionBarcode (
    id INT IDENTITY(1,1) PRIMARY KEY,
    Barcode NVARCHAR(100) NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE t_SYS_AlarmLog (
    id INT IDENTITY(1,1) PRIMARY KEY,
    AlarmCode NVARCHAR(50) NULL,
    AlarmTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
