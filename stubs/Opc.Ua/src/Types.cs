// Stand-in for the OPC UA SDK's core types (namespace Opc.Ua): node ids, status codes, values and
// the browse/read/write request and result types, with only the members 007 calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Opc.Ua
{
    /// <summary>Node id in the text form "ns=2;s=Name" or "i=85" (namespace 0 is left out).</summary>
    public class NodeId
    {
        public ushort NamespaceIndex { get; }
        public object Identifier { get; }
        public NodeId(uint value, ushort namespaceIndex = 0) { Identifier = value; NamespaceIndex = namespaceIndex; }
        public NodeId(string value, ushort namespaceIndex) { Identifier = value; NamespaceIndex = namespaceIndex; }

        public static NodeId Parse(string text)
        {
            ushort ns = 0;
            if (text.StartsWith("ns=")) { int i = text.IndexOf(';'); ns = ushort.Parse(text.Substring(3, i - 3)); text = text.Substring(i + 1); }
            if (text.StartsWith("i=")) return new NodeId(uint.Parse(text.Substring(2)), ns);
            if (text.StartsWith("s=")) return new NodeId(text.Substring(2), ns);
            throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "NodeId: " + text);
        }
        public static implicit operator NodeId(string text) { return text == null ? null : Parse(text); }
        public static bool IsNull(NodeId nodeId) { return nodeId == null || nodeId.Identifier == null; }
        public override string ToString()
        {
            return (NamespaceIndex != 0 ? "ns=" + NamespaceIndex + ";" : "") + (Identifier is string ? "s=" : "i=") + Identifier;
        }
        public override bool Equals(object obj) { return obj is NodeId n && n.ToString() == ToString(); }
        public override int GetHashCode() { return ToString().GetHashCode(); }
    }

    public static class ObjectIds { public static readonly NodeId ObjectsFolder = new NodeId(85u); }
    public static class ReferenceTypeIds { public static readonly NodeId HierarchicalReferences = new NodeId(33u); }

    public static class StatusCodes
    {
        public const uint Good = 0;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadContinuationPointInvalid = 0x804A0000;
        public const uint BadNoContinuationPoints = 0x804B0000;
        public const uint BadTypeMismatch = 0x80740000;
        public const uint BadNotConnected = 0x808A0000;
    }

    public struct StatusCode
    {
        public uint Code { get; }
        public StatusCode(uint code) { Code = code; }
        public static implicit operator StatusCode(uint code) { return new StatusCode(code); }
        public static bool operator ==(StatusCode a, StatusCode b) { return a.Code == b.Code; }
        public static bool operator !=(StatusCode a, StatusCode b) { return a.Code != b.Code; }
        public static bool IsBad(StatusCode code) { return (code.Code & 0x80000000) != 0; }
        public static bool IsGood(StatusCode code) { return (code.Code & 0xC0000000) == 0; }
        public override bool Equals(object obj) { return obj is StatusCode s && s.Code == Code; }
        public override int GetHashCode() { return (int)Code; }
        /// <summary>The symbolic name from StatusCodes ("Good", "BadTypeMismatch", ...).</summary>
        public override string ToString()
        {
            uint code = Code;
            FieldInfo f = typeof(StatusCodes).GetFields().FirstOrDefault(x => (uint)x.GetValue(null) == code);
            return f != null ? f.Name : string.Format("0x{0:X8}", code);
        }
    }

    public class ServiceResult
    {
        public StatusCode StatusCode { get; }
        public uint Code { get { return StatusCode.Code; } }
        public string AdditionalInfo { get; }
        public ServiceResult(StatusCode code, string additionalInfo = null) { StatusCode = code; AdditionalInfo = additionalInfo; }
        public static bool IsBad(ServiceResult result) { return result != null && StatusCode.IsBad(result.StatusCode); }
        public static bool IsGood(ServiceResult result) { return result == null || StatusCode.IsGood(result.StatusCode); }
        public override string ToString() { return StatusCode.ToString(); }
    }

    public class ServiceResultException : Exception
    {
        public StatusCode StatusCode { get; }
        public ServiceResultException(StatusCode code, string message) : base(code + ": " + message) { StatusCode = code; }
    }

    public static class Attributes
    {
        public const uint NodeId = 1, NodeClass = 2, BrowseName = 3, DisplayName = 4, Value = 13;
        public static uint[] GetIdentifiers() { return new uint[] { NodeId, NodeClass, BrowseName, DisplayName, Value }; }
    }

    public enum NodeClass { Unspecified = 0, Object = 1, Variable = 2, Method = 4 }
    public enum BrowseDirection { Forward, Inverse, Both }
    public enum BrowseResultMask : uint { All = 63 }
    public enum TimestampsToReturn { Source, Server, Both, Neither }
    public enum MessageSecurityMode { Invalid, None, Sign, SignAndEncrypt }
    public enum MonitoringMode { Disabled, Sampling, Reporting }

    public interface INode
    {
        NodeId NodeId { get; }
        NodeClass NodeClass { get; }
        string BrowseName { get; }
        string DisplayName { get; }
        NodeId TypeDefinitionId { get; }
    }
    public interface IUserIdentity { }

    public class DataValue
    {
        public object Value { get; set; }
        public StatusCode StatusCode { get; set; }
        public DataValue() { }
        public DataValue(object value, StatusCode statusCode = default(StatusCode)) { Value = value; StatusCode = statusCode; }
    }
    public class ReadValueId { public NodeId NodeId { get; set; } public uint AttributeId { get; set; } }
    public class WriteValue { public NodeId NodeId { get; set; } public uint AttributeId { get; set; } public DataValue Value { get; set; } }
    public class BrowseDescription
    {
        public NodeId NodeId { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IncludeSubtypes { get; set; }
        public uint NodeClassMask { get; set; }
        public uint ResultMask { get; set; }
    }
    public class ReferenceDescription
    {
        public NodeId NodeId { get; set; }
        public NodeClass NodeClass { get; set; }
        public string BrowseName { get; set; }
        public string DisplayName { get; set; }
        public NodeId TypeDefinition { get; set; }
    }
    public class BrowseResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ReferenceDescriptionCollection References { get; set; } = new ReferenceDescriptionCollection();
    }
    public class DiagnosticInfo { }

    public class DataValueCollection : List<DataValue> { }
    public class ReadValueIdCollection : List<ReadValueId> { }
    public class WriteValueCollection : List<WriteValue> { }
    public class StatusCodeCollection : List<StatusCode> { }
    public class BrowseDescriptionCollection : List<BrowseDescription> { }
    public class BrowseResultCollection : List<BrowseResult> { }
    public class ReferenceDescriptionCollection : List<ReferenceDescription> { }
    public class DiagnosticInfoCollection : List<DiagnosticInfo> { }
    public class ByteStringCollection : List<byte[]> { }
    public class EndpointDescriptionCollection : List<EndpointDescription> { }

    public static class ClientBase
    {
        /// <summary>A reply must hold one result per request.</summary>
        public static void ValidateResponse(IList response, IList request)
        {
            if (response == null || response.Count != request.Count)
                throw new ServiceResultException(StatusCodes.BadTimeout, "response does not match the request");
        }
        public static void ValidateDiagnosticInfos(IList response, IList request)
        {
            if (response != null && response.Count != 0 && response.Count != request.Count)
                throw new ServiceResultException(StatusCodes.BadTimeout, "diagnostics do not match the request");
        }
    }

    public static class Utils
    {
        public static string Format(string text, params object[] args) { return string.Format(CultureInfo.InvariantCulture, text, args); }
    }
}
