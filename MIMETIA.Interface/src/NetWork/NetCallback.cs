using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace MIMETIA.Interface.NetWork
{
    /// <summary>
    /// 接收数据回调
    /// </summary>
    public class NetCallback<T> : IDisposable
    {
        /// <summary>
        /// TCP客户端
        /// </summary>
        public TCPClient TcpClient { get; set; }

        /// <summary>
        /// 起始
        /// </summary>
        public T StartItem { get; set; }
        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// 操作类型 true 写入 false 读取
        /// </summary>
        public bool OperationType { get; set; }
        /// <summary>
        /// 请求代码
        /// </summary>
        /// <returns></returns>
        public object requestHandle { get; set; }
        /// <summary>
        /// 是否有结果
        /// </summary>
        /// <returns></returns>
        public bool reslut { get; set; }
        /// <summary>
        /// 发送数据命令值
        /// </summary>
        public byte[] SendData { get; set; }
        /// <summary>
        /// 返回值
        /// </summary>
        public byte[] data { get; set; }

        /// <summary>
        /// 通讯码
        /// </summary>
        public byte[] ComCodes { get; set; }
        /// <summary>
        /// 写入的值或写入等于的值
        /// </summary>
        public List<T> ItemValues { get; set; }
        /// <summary>
        /// 数据接收类型
        /// </summary>
        public MIMETIA.Interface.SubEnum.RetrunCode RetrunCode { get; set; }

        /// <summary>
        /// This is the receive area for one read. Its 8192-byte size caps how much a single read
        /// can return. Dispose sets it to null, so a disposed callback must not be reused for
        /// reading.
        /// </summary>
        public byte[] buffer = new byte[8192];


        #region IDispose 成员
        /// <summary>
        /// Only the payload references are cleared. TcpClient and the other fields stay as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            Length = 0;
            data = null;
            ComCodes = null;
            buffer = null;
        }
        #endregion
    }
}
