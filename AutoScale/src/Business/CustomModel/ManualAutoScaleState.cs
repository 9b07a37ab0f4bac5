/*
 * Holds two on/off states of manual batching weighing, the PLC connection and the bucket lock, and
 * tells subscribers through an event when either one changes.
 */
namespace AutoScale.Business.CustomModel
{
    //手工配料称重状态信息类
    public class ManualAutoScaleState
    {
        public delegate void StateCompleteEventArgs(bool state);
        //PLC连接状态
        private bool _PlcConnection = false;
        public event StateCompleteEventArgs ConnectionComplete;
        public bool PlcConnection
        {
            get
            {
                return _PlcConnection;
            }
            set
            {
                // Only a real change stores the value and fires the event, so setting the same
                // value twice raises nothing; handlers get the new value after the field is
                // updated.
                if (_PlcConnection != value)
                {
                    _PlcConnection = value;
                    if (ConnectionComplete != null)
                        ConnectionComplete(value);
                }
            }
        }

        private bool _BucketLock = false;
        public event StateCompleteEventArgs BucketLockComplete;
        public bool BucketLock
        {
            get
            {
                return _BucketLock;
            }
            set
            {
                if (_BucketLock != value)
                {
                    _BucketLock = value;
                    if (BucketLockComplete != null)
                        BucketLockComplete(value);
                }
            }
        }
    }

}
