/*
 * Describes one Modbus data point: its address as text and as a number, its .NET type, the last
 * value read and a value waiting to be written. It also holds read and write permissions with
 * their flags, timing values, the station number and, visible only inside this assembly, its soft
 * element kind.
 */
using System;
using MIMETIA.Interface;

namespace MIMETIA.Modbus
{
    public class Node : ISubNode
    {
        public string Address { get; set; }

        public int AddressNumber { get; set; }

        public TypeCode DataType { get; set; }

        public uint NodeId { get; set; }

        public object Value { get; set; }

        public object WriteValue { get; set; }

        public bool Read { get; set; }

        public bool Write { get; set; }

        public bool ReadFlag { get; set; }

        public bool WriteFlag { get; set; }

        public bool OperationFlag { get; set; }

        public int OperationLength { get; set; }

        public long ReadTimeline { get; set; }

        public long ReadTimeSpan { get; set; }

        public long WriteTimeSpan { get; set; }

        public long Timestamp { get; set; }

        public long WritePriority { get; set; }

        public long ReadInterval { get; set; }

        public byte StationNo { get; set; }

        internal SoftElementEnum SoftElement { get; set; }
    }
}
