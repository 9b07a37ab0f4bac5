namespace DeviceService
{
    /// <summary>
    /// 握手信号状态; 值改变时触发 ValueChange (1 Start, 2 Request, 3 Receive, 4 Complete)
    /// </summary>
    public class HandshakeValue
    {
        public delegate void ValueChangeEventArgs(int AttributeIndex, bool Value);
        public event ValueChangeEventArgs ValueChange;

        private readonly bool[] values = new bool[5];

        public bool Start { get { return values[1]; } set { Set(1, value); } }
        public bool Request { get { return values[2]; } set { Set(2, value); } }
        public bool Receive { get { return values[3]; } set { Set(3, value); } }
        public bool Complete { get { return values[4]; } set { Set(4, value); } }

        private void Set(int AttributeIndex, bool Value)
        {
            if (values[AttributeIndex] == Value) return;
            values[AttributeIndex] = Value;
            ValueChange?.Invoke(AttributeIndex, Value);
        }
    }
}
