// Stand-in for the OPC UA SDK's application configuration (Opc.Ua) and ApplicationInstance
// (Opc.Ua.Configuration), with only the members 007 calls. Security is always None here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Opc.Ua
{
    public enum ApplicationType { Server, Client, ClientAndServer, DiscoveryServer }

    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }
        public string ApplicationUri { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public SecurityConfiguration SecurityConfiguration { get; set; }
        public TransportConfigurationCollection TransportConfigurations { get; set; }
        public TransportQuotas TransportQuotas { get; set; }
        public ClientConfiguration ClientConfiguration { get; set; }
        public TraceConfiguration TraceConfiguration { get; set; }
        public CertificateValidator CertificateValidator { get; set; }

        /// <summary>Checks the settings a client needs and creates the certificate validator.</summary>
        public Task Validate(ApplicationType applicationType)
        {
            if (string.IsNullOrEmpty(ApplicationName)) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "ApplicationName must be set");
            if (SecurityConfiguration == null) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "SecurityConfiguration must be set");
            if (CertificateValidator == null) CertificateValidator = new CertificateValidator();
            return Task.CompletedTask;
        }
    }

    public class SecurityConfiguration
    {
        public CertificateIdentifier ApplicationCertificate { get; set; }
        public CertificateTrustList TrustedIssuerCertificates { get; set; }
        public CertificateTrustList TrustedPeerCertificates { get; set; }
        public CertificateTrustList RejectedCertificateStore { get; set; }
        public bool AutoAcceptUntrustedCertificates { get; set; }
        public bool AddAppCertToTrustedStore { get; set; }
    }
    public class CertificateIdentifier { public string StoreType { get; set; } public string StorePath { get; set; } public string SubjectName { get; set; } }
    public class CertificateTrustList { public string StoreType { get; set; } public string StorePath { get; set; } }
    public class TransportConfigurationCollection : List<object> { }
    public class TransportQuotas { public int OperationTimeout { get; set; } }
    public class ClientConfiguration { public int DefaultSessionTimeout { get; set; } }
    public class TraceConfiguration { }

    public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);
    public class CertificateValidationEventArgs { public ServiceResult Error { get; set; } public bool Accept { get; set; } }
    public class CertificateValidator { public event CertificateValidationEventHandler CertificateValidation; }
}

namespace Opc.Ua.Configuration
{
    public class ApplicationInstance
    {
        public string ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public ApplicationConfiguration ApplicationConfiguration { get; set; }

        /// <summary>
        /// Makes the application certificate's store folder; true when the configuration names a
        /// certificate. No certificate is made: the stand-in connects without security.
        /// </summary>
        public Task<bool> CheckApplicationInstanceCertificate(bool silent, ushort minimumKeySize, ushort lifeTimeInMonths)
        {
            CertificateIdentifier id = ApplicationConfiguration?.SecurityConfiguration?.ApplicationCertificate;
            if (id == null || string.IsNullOrEmpty(id.SubjectName)) return Task.FromResult(false);
            if (!string.IsNullOrEmpty(id.StorePath)) Directory.CreateDirectory(id.StorePath);
            return Task.FromResult(true);
        }
    }
}
