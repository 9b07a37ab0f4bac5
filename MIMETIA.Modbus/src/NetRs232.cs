/*
 * Sends and receives raw serial data through a SerialPort whose settings come from a NetServer.
 * Open copies the port name, baud rate, parity, data bits and stop bits from the NetServer and
 * opens the port, and SendData writes bytes or text. The port's receive handler waits the
 * NetServer's Delay, reads whatever bytes are buffered and hands them to DataReceived. The
 * m_IsTryToClosePort flag makes the handler drop incoming data; Close sets it, and opening the
 * port again clears it. Failures are logged and reported as false rather than thrown.
 */
using System;
using System.IO.Ports;
using System.Threading;
using MIMETIA.Interface.Log;
using MIMETIA.Interface.NetWork;

namespace MIMETIA.Modbus
{
    public class NetRs232 : IDisposable
    {
        public delegate void ByteDataReceivedHandler(object sender, byte[] data);

        //1.声明一个委托ByteDataReceivedHandler
        //2.声明委托类型事件DataReceived
        public event ByteDataReceivedHandler DataReceived;

        private NetServer netServer;

        private SerialPort ComDevice;

        /// <summary>
        /// 接收状态：是否正在接收数据？
        /// </summary>
        private bool m_IsReceiving = false;

        /// <summary>
        /// 尝试关闭串口准备退出程序
        /// </summary>
        private bool m_IsTryToClosePort = false;

        /// <summary>
        /// The constructor only creates the port and hooks the receive handler. Nothing opens until
        /// Open or a byte SendData is called, and any exception here is logged instead of thrown.
        /// </summary>
        public NetRs232(NetServer netServer)
        {
            try
            {
                this.netServer = netServer;

                ComDevice = new SerialPort();

                ComDevice.DataReceived += new SerialDataReceivedEventHandler(Com_DataReceived);
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e);
            }
        }

        public bool Open()
        {
            try
            {
                // SerialPort rejects changes to PortName while the port is open, so closing first
                // lets a reopen apply new settings.
                Close();

                // With no NetServer, the port keeps whatever settings it already has.
                if (netServer != null)
                {
                    ComDevice.PortName = netServer.PortName;
                    ComDevice.BaudRate = netServer.BaudRate;
                    ComDevice.Parity = netServer.Parity;
                    ComDevice.DataBits = netServer.DataBits;
                    ComDevice.StopBits = netServer.StopBits;
                    ComDevice.ReadTimeout = 100;
                }

                m_IsTryToClosePort = false;

                if (!ComDevice.IsOpen)
                {
                    ComDevice.Open();
                }

                // Returns true both when the port was just opened and when it was already open.
                return true;
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e);

                return false;
            }
        }

        public void Close()
        {
            try
            {
                // The flag is set before closing so that a receive event racing with shutdown
                // returns without reading.
                m_IsTryToClosePort = true;

                if (ComDevice.IsOpen)
                {
                    ComDevice.Close();
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e);
            }
        }

        public bool SendData(byte[] data)
        {
            try
            {
                if (ComDevice.IsOpen)
                {
                    try
                    {
                        ComDevice.Write(data, 0, data.Length);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Log.GetIns().WriteErrorLog(e);
                        return false;
                    }
                }
                else
                {
                    // A closed port is reopened with the settings last applied, without rereading
                    // the NetServer. If that Open throws, the outer catch logs the error and
                    // returns false.
                    m_IsTryToClosePort = false;

                    ComDevice.Open();

                    try
                    {
                        ComDevice.Write(data, 0, data.Length);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Log.GetIns().WriteErrorLog(e);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e);
                return false;
            }
        }

        /// <summary>
        /// 发送串口数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SendData(string data)
        {
            try
            {
                // Unlike the byte overload, this never reopens a closed port; it just returns
                // false. Text is encoded with the port's Encoding.
                if (ComDevice.IsOpen)
                {
                    try
                    {
                        ComDevice.Write(data);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Log.GetIns().WriteErrorLog(e);
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e);

                return false;
            }
        }

        private void Com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (m_IsTryToClosePort)
            {
                return;
            }

            m_IsReceiving = true;

            try
            {
                // Waiting Delay milliseconds lets more of a frame reach the buffer, so one read is
                // more likely to capture the whole frame.
                Thread.Sleep(netServer.Delay);

                SerialPort sp = (SerialPort)sender;

                // The array is sized from a snapshot of BytesToRead. Bytes that arrive after the
                // snapshot stay buffered for a later event, and a count of 0 yields an empty
                // array.
                byte[] buff = new byte[sp.BytesToRead];

                sp.Read(buff, 0, buff.Length);

                if (DataReceived != null)
                {
                    DataReceived.BeginInvoke(this, buff, null, null);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
            finally
            {
                m_IsReceiving = false;
            }
        }

        public void Dispose()
        {
            this.Close();
        }

        ~NetRs232()
        {
            this.Close();
        }
    }
}
