namespace ICMQTT
{
    /// <summary>
    /// Broker address and login of an ICClient (001 fills it from MQTTSetting, MQTT.ini).
    /// </summary>
    public class ClientOptions
    {
        public string clientId { get; set; }

        public string IP { get; set; }

        public int port { get; set; }

        /// <summary>
        /// User name; none is sent when empty.
        /// </summary>
        public string uid { get; set; }

        public string pwd { get; set; }
    }
}
