namespace AutoScale.Model
{
    /// <summary>
    /// 校秤状态
    /// </summary>
    public enum CalibrateStateEnum
    {
        NoStart,
        Start,
        Stop,
        Finish
    }

    /// <summary>
    /// 工单状态 (t_MFG_WorkOrder.OrderState): 1 等待, 2 生产 (配方下载完成), 3 完成
    /// </summary>
    public enum WorkOrderState
    {
        生产 = 2,
        DownloadFinish = 2
    }

    /// <summary>
    /// 工单的料桶库存操作 (t_BAS_BucketStockWorkOrder.StockType)
    /// </summary>
    public enum WorkOrderBucketStockType
    {
        解除库存 = 1
    }

    /// <summary>
    /// 库存区域 (t_BAS_BucketStockWorkOrder.StockType)
    /// </summary>
    public enum StockArae
    {
        UpCliff = 2
    }
}
