-- LineInventory: the line stock database (SQL Server), with the tables the clean-up dialog (003)
-- clears, and the material barcodes (lots) the program checks before feeding a bucket. Run on
-- the server once, in a new database named LineInventory.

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
CREATE TABLE t_BAS_MaterialBarcode (
    id INT IDENTITY(1,1) PRIMARY KEY,
    Barcode NVARCHAR(100) NOT NULL,
    MaterialNo NVARCHAR(50) NULL,
    Qty DECIMAL(18, 3) NOT NULL DEFAULT 0,
    ExpiryDate DATETIME NULL,
    CreateTime DATETIME NOT NULL DEFAULT GETDATE()
)
GO
