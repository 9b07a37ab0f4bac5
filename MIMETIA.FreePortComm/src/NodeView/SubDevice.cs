/*
 * Plain settings classes: SubDevice holds one device's type, four-letter Format, port, coil and
 * register lengths, and device and station numbers, each with a default, plus a list of SubNode
 * points, each giving an id, address text and number, area, holding flag, length, value and
 * position.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace MIMETIA.FreePortComm.NodeView
{
    class SubDevice
    {
        public String Name
        {
            get; set;
        }

        public int DeviceType { get; set; }

        public String Format { get; set; } = "ABCD";

        public UInt16 Port { get; set; } = 502;

        public UInt16 CoilLength { get; set; } = 2000;

        public UInt16 RegsiterLength { get; set; } = 120;

        public byte DeviceNo { get; set; } = 0;

        public byte StationNo { get; set; } = 0;

        /// <summary>
        /// Has no initializer, so Items is null until assigned.
        /// </summary>
        public List<SubNode> Items
        {
            get; set;
        }
    }

    /// <summary>
    /// 虚拟节点
    /// </summary>
    class SubNode
    {
        /// <summary>
        /// 节点字号
        /// </summary>
        public UInt16 NodeId { get; set; }
        /// <summary>
        /// 子节点地址
        /// </summary>
        public String Address { get; set; }

        /// <summary>
        /// 子节点地址
        /// </summary>
        public int AddressNumber { get; set; }

        public MdSoftEnum MdSoft { get; set; }

        public bool Holding { get; set; }

        public int Length { get; set; }


        public object Value { get; set; }

        public int Position { get; set; }
    }
}
