/*
 * Builds an OPC UA client ApplicationConfiguration in the constructor, with the application
 * certificate and the trust lists kept in Directory stores under OPC/CertificateStores beside the
 * executable. It then validates the configuration and checks the application instance certificate,
 * blocking on both async calls, so any failure surfaces as an exception from the constructor. The
 * finished configuration is exposed through config for callers that open sessions.
 */
using Opc.Ua.Configuration;
using Opc.Ua.Reference.Client.Device;
using System;

namespace Opc.Ua.Reference.Client
{
    /// <summary>
    /// Opcua协议放弃配置后用
    /// </summary>
    public class OpcuaConfig: IOpcuaConfig, IDisposable
    {
        /// <summary>
        /// Assigned once in the constructor and read-only afterwards.
        /// </summary>
        public ApplicationConfiguration config { get; }
        public OpcuaConfig(Server server)
        {
            // Every store path is rooted here, so the stores do not depend on the current working
            // directory.
            string baseDirectory = AppContext.BaseDirectory;
            // Operation calls time out after 15000 ms and sessions request 30000 ms by default.
            // Untrusted server certificates are not accepted automatically, and the application's
            // own certificate is added to the trusted store.
            config = new ApplicationConfiguration()
            {
                ApplicationName = "zj-Opcua",
                ApplicationUri = Utils.Format(@"urn:{0}:zj-Opcua", "example-org"),
                ApplicationType = ApplicationType.Client,
                SecurityConfiguration = new SecurityConfiguration
                {
                    ApplicationCertificate = new CertificateIdentifier
                    {
                        StoreType = @"Directory",
                        StorePath = System.IO.Path.Combine(baseDirectory, @"OPC/CertificateStores/MachineDefault"),
                        SubjectName = Utils.Format(@"CN={0}, DC={1}", "zj-Opcua", "example-org")
                    },
                    TrustedIssuerCertificates = new CertificateTrustList
                    {
                        StoreType = @"Directory",
                        StorePath = System.IO.Path.Combine(baseDirectory, @"OPC/CertificateStores/UA Certificate Authorities")
                    },
                    TrustedPeerCertificates = new CertificateTrustList
                    {
                        StoreType = @"Directory",
                        StorePath = System.IO.Path.Combine(baseDirectory, @"OPC/CertificateStores/UA Applications")
                    },
                    RejectedCertificateStore = new CertificateTrustList
                    {
                        StoreType = @"Directory",
                        StorePath = System.IO.Path.Combine(baseDirectory, @"OPC/CertificateStores/RejectedCertificates")
                    },
                    AutoAcceptUntrustedCertificates = false,
                    AddAppCertToTrustedStore = true
                },
                TransportConfigurations = new TransportConfigurationCollection(),
                TransportQuotas = new TransportQuotas { OperationTimeout = 15000 },
                ClientConfiguration = new ClientConfiguration { DefaultSessionTimeout = 30000 },
                TraceConfiguration = new TraceConfiguration()
            };
            //Validate config
            config.Validate(ApplicationType.Client).GetAwaiter().GetResult();

            // handle cert validation for testing.
            if (config.SecurityConfiguration.AutoAcceptUntrustedCertificates)
            {
                // When attached, this accepts a server certificate only if its error is
                // BadCertificateUntrusted; any other certificate error stays rejected.
                config.CertificateValidator.CertificateValidation += (s, e) => { e.Accept = (e.Error.StatusCode == StatusCodes.BadCertificateUntrusted); };
            }

            // Wraps the configuration so the SDK can check the application instance certificate.
            // The check asks for a key of at least 2048 bits and a lifetime of 1200 months.
            var application = new ApplicationInstance
            {
                ApplicationName = "zj-Opcua",
                ApplicationType = ApplicationType.Client,
                ApplicationConfiguration = config
            };
            //Check app cert
            bool haveAppCertificate = application.CheckApplicationInstanceCertificate(false, 2048, 1200).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
        }
    }
}
