/*
 * Builds an OPC UA client ApplicationConfiguration entirely in memory, with no certificate stores,
 * its own certificate validator, and large quotas and timeouts. Unlike the store-based
 * configuration above, it neither calls Validate nor checks an application certificate.
 */
using Opc.Ua.Reference.Client.Device;
using System;

namespace Opc.Ua.Reference.Client
{
    public class OpcuaConfigN
    {
        public ApplicationConfiguration config { get; }
        public OpcuaConfigN(Server server)
        {
            // The validator is created first so that its handler is already attached when it is
            // assigned to the configuration.
            CertificateValidator certificateValidator = new CertificateValidator();
            certificateValidator.CertificateValidation += (CertificateValidator sender, CertificateValidationEventArgs eventArgs) =>
            {
                // Good results are accepted and untrusted certificates are rejected. Any other
                // validation error throws out of the validation call instead of setting Accept.
                if (ServiceResult.IsGood(eventArgs.Error)) //validation quality is good, accept certificate
                    eventArgs.Accept = true;
                else if (eventArgs.Error.StatusCode.Code == StatusCodes.BadCertificateUntrusted)
                    eventArgs.Accept = false; //untrusted certificates are rejected
                else throw new Exception(string.Format("Failed to validate certificate with error code {0}: {1}",
                    eventArgs.Error.Code, eventArgs.Error.AdditionalInfo));
            };
            // Timeouts are in milliseconds: operations and channel lifetime are 600000 (10
            // minutes), security tokens 3600000 (one hour) and sessions 60000. Strings and byte
            // strings may be up to 1048576 bytes (1 MiB) and messages up to 4194304 bytes (4 MiB).
            config = new ApplicationConfiguration()
            {
                ApplicationUri = "",
                ApplicationName = "Client",
                ApplicationType = ApplicationType.Client,
                CertificateValidator = certificateValidator,
                ServerConfiguration = new ServerConfiguration
                {
                    MaxSubscriptionCount = 10_000,
                    MaxMessageQueueSize = 10_000,
                    MaxNotificationQueueSize = 10_000,
                    MaxPublishRequestCount = 10_000
                },
                SecurityConfiguration = new SecurityConfiguration
                {
                    AutoAcceptUntrustedCertificates = false
                },
                TransportQuotas = new TransportQuotas()
                {
                    OperationTimeout = 10*60*1000,
                    MaxStringLength = 1048576,
                    MaxByteStringLength = 1048576,
                    MaxArrayLength = 65_535,
                    MaxMessageSize = 4194304,
                    MaxBufferSize = 65_535,
                    ChannelLifetime = 10*60*1000,
                    SecurityTokenLifetime = 60*60*1000// 3600000
                },
                ClientConfiguration = new ClientConfiguration()
                {
                    DefaultSessionTimeout = 60_000,
                    MinSubscriptionLifetime = 10_000,
                },
                DisableHiResClock = true
            };
        }
    }
}
