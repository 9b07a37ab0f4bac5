using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Xunit;

namespace ICMQTT.Tests
{
    // Needs mosquitto on 127.0.0.1:1883 (.ci/run starts it).
    public class ICClientTests
    {
        static ICClient Client(int port, Action connected, Action disconnected)
        {
            // As FT0CT0MT0.MQTTLink: options from MQTTSetting, then the two events.
            var c = new ICClient(new ClientOptions { clientId = Guid.NewGuid().ToString(), IP = "127.0.0.1", port = port, uid = "", pwd = "" });
            c.Connected += () => connected();
            c.Disconnected += () => disconnected();
            return c;
        }

        [Fact]
        public void AlarmPublishedAsJsonReachesASubscriber()
        {
            int connected = 0, disconnected = 0;
            var client = Client(1883, () => connected++, () => disconnected++);
            string topic = "monitor/json/A/" + Guid.NewGuid().ToString("N") + "/Alarm";
            var sub = Process.Start(new ProcessStartInfo("mosquitto_sub", "-h 127.0.0.1 -p 1883 -C 1 -W 10 -t " + topic)
            { RedirectStandardOutput = true, UseShellExecute = false });

            // QoS 0 keeps nothing for a subscriber not yet there: send until it has one.
            string json = JsonConvert.SerializeObject(new MQTTJsonFormat.Alarm { ErrorMassage = "1#桶低料位" });
            var sw = Stopwatch.StartNew();
            while (!sub.HasExited && sw.ElapsedMilliseconds < 10000)
            {
                client.Publish(topic, json);
                sub.WaitForExit(200);
            }
            Assert.Equal("{\"ErrorMassage\":\"1#桶低料位\"}", sub.StandardOutput.ReadToEnd().Trim());
            Assert.Equal(1, connected);
            Assert.Equal(0, disconnected);
        }

        [Fact]
        public void PublishWithTheBrokerDownThrowsAndReportsDisconnectedOnce()
        {
            int connected = 0, disconnected = 0;
            var client = Client(18839, () => connected++, () => disconnected++);
            Assert.ThrowsAny<Exception>(() => client.Publish("monitor/json/A/1/Alarm", "{}"));
            Assert.ThrowsAny<Exception>(() => client.Publish("monitor/json/A/1/Alarm", "{}"));
            Assert.Equal(0, connected);
            Assert.Equal(1, disconnected);
        }
    }
}
