/*
 * Builds one fixed Modbus-style slave device named "md" on port 502, holding 2000 coil nodes and
 * 4000 holding-register nodes, and starts one TCP server per device. The static constructor fills
 * SubDevices before sizing net_TcpServers, so the array always has one slot per device. Run then
 * creates the servers from the device list and the assembly's directory. Errors in either step are
 * logged, not rethrown.
 */
using LogEx;
using System;
using System.Collections.Generic;

using System.Reflection;
using MIMETIA.FreePortComm.NetWork;
using MIMETIA.FreePortComm.NodeView;

namespace MIMETIA.FreePortComm
{
    /// <summary>
    /// Tcp类
    /// </summary>
    public static class TcpSlaveRun
    {
        /// <summary>
        /// 设备组
        /// </summary>
        internal static List<SubDevice> SubDevices = new List<SubDevice>();
        /// <summary>
        /// 本类日志
        /// </summary>
        private static Log LogWrite = new Log("Slave_Tcp");
        /// <summary>
        /// 网口TcpServer
        /// </summary>
        private static Net_TcpServer[] net_TcpServers;
        /// <summary>
        /// 保持寄存器
        /// </summary>
        private static bool Holding = false;

        /// <summary>
        /// 静态构造
        /// </summary>
        static TcpSlaveRun()
        {
            GetDevice();

            // If GetDevice failed before adding the device, the list is empty, the array has
            // length zero and Run starts no server.
            net_TcpServers = new Net_TcpServer[SubDevices.Count];
        }

        /// <summary>
        /// 取得本程序当前程序集（EXE或DLL）所在目录。
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; UriBuilder takes its path and UnescapeDataString turns
                // escapes such as %20 back into spaces before the directory is taken.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }
        /// <summary>
        /// 取得设备
        /// </summary>
        private static void GetDevice()
        {
            try
            {
                SubDevice item;

                item = new SubDevice();
                item = new SubDevice();
                item.Items = new List<SubNode>();
                item.Name = "md";
                item.Port = 502;
                item.StationNo = 0;
                item.DeviceNo = 1;
                SubNode node;
                for (UInt16 i = 0; i < 2000; i++)
                {
                    node = new SubNode();
                    node.NodeId = i;
                    // The format pads to five digits, so coil 7 gets address "00007".
                    node.Address = string.Format("{0:00000}", i);
                    node.MdSoft = MdSoftEnum.Coil;
                    node.AddressNumber = i;
                    node.Position = node.AddressNumber;
                    node.Holding = Holding;
                    item.Items.Add(node);
                }

                int positionStart = 40000;
                for (UInt16 i = 0; i < 4000; i++)
                {
                    node = new SubNode();
                    node.NodeId = i;
                    // In this custom format the 4 is a literal and the zeros are digit
                    // placeholders, so register 5 gets "40005" and register 3999 gets "43999".
                    node.Address = string.Format("{0:40000}", i);
                    node.MdSoft = MdSoftEnum.HoldingRegsiter;
                    node.AddressNumber = i;
                    // Each register spans two positions: register 3 gives 40000 + 3 * 2 = 40006.
                    node.Position = positionStart + node.AddressNumber * 2;
                    node.Holding = Holding;
                    item.Items.Add(node);
                }
                SubDevices.Add(item);
            }
            catch (Exception ex)
            {
                LogWrite.WriteErrorLog(ex, Log.LogType.Exception);
            }
        }

        /// <summary>
        /// Run
        /// </summary>
        public static void Run()
        {
            try
            {
                
                //开启tcpServer
                for (int i = 0; i < SubDevices.Count; i++)
                {
                    // Each server gets its device and that device's port. If one constructor
                    // throws, the servers built before it stay in the array and the rest stay
                    // null.
                    net_TcpServers[i] = new Net_TcpServer(SubDevices[i], AssemblyDirectory, SubDevices[i].Port);
                }
            }
            catch (Exception ex)
            {
                LogWrite.WriteErrorLog(ex, Log.LogType.Exception);
            }
            
        }
    }
}
