namespace TcpTxRx
{
    public class Function
    {
        /// <summary>
        /// The notices the MES sends over the DR link; each window refreshes its work-order queue on
        /// the one it waits for.
        /// </summary>
        public enum MessageType
        {
            NoticeRefreshWO,
            WorkOrder,
            Update,
            UploadWorkOrderList,
            Outsourcing_Change,
            DataRefresh1
        }
    }
}
