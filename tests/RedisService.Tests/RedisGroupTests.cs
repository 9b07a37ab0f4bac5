using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using RedisService.DeviceItem;
using RedisService.Redis;
using Xunit;

namespace RedisService.Tests
{
    // Needs redis-server on 127.0.0.1:6379 (.ci/run starts it).
    public class RedisGroupTests
    {
        // As 001's ManualScalePCMSNew: XML\ManualDeviceService.xml, entry "1", RedisServer(IP).GetDataBase(DBIndex).
        static DeviceService Service(out RedisDatabaseEx db)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "ManualDeviceService.xml");
            using (var fs = File.OpenRead(file))
            {
                var svc = ((List<DeviceService>)new XmlSerializer(typeof(List<DeviceService>)).Deserialize(fs)).First(n => n.Name == "1");
                db = new RedisServer(svc.IP).GetDataBase(svc.DBIndex);
                return svc;
            }
        }

        [Fact]
        public void GroupWriteCompletesAndSyncReadReturnsTheValues()
        {
            var svc = Service(out var db);
            var group = db.CreateGroup(svc.Groups.First(g => g.Name == "WordOrderDetail"));
            string key = group.Devices[0].Key, json = "{\"WorkOrderNo\":\"WO" + Guid.NewGuid().ToString("N") + "\"}";
            db.RedisDatabase.KeyDelete(new StackExchange.Redis.RedisKey[] { key, "H" + key });
            List<Device> done = null;
            var completed = new ManualResetEventSlim();
            group.AsyncWriteComplete += (items, handle) => { done = items; completed.Set(); };

            group.Devices.ForEach(v => v.Value = json);
            group.AsyncWrite(group.Devices);

            // The driver side: take the raised write flag (offset 2), store the value, clear the flag.
            var r = db.RedisDatabase;
            var sw = Stopwatch.StartNew();
            while (r.StringGetRange(key, 2, 2) != "1" && sw.ElapsedMilliseconds < 5000) Thread.Sleep(20);
            r.HashSet("H" + key, "Value", r.HashGet("H" + key, "WriteValue"));
            r.StringSetRange(key, 2, "0");

            Assert.True(completed.Wait(5000));
            Assert.Equal(OperationEnum.OK, done.Single().ResultID);
            Assert.Equal(json, group.SyncRead(group.Devices).Single().Value);
            group.Dispose();
        }

        [Fact]
        public void GetHashValueReturnsTheDriversField()
        {
            var svc = Service(out var db);
            string key = "H" + svc.Groups.First(g => g.Name == "RefreshSchedule").Devices[0].Key;
            db.RedisDatabase.HashSet(key, "Value", "37");
            Assert.Equal("37", db.GetHashValue(key, "Value"));
        }

        [Fact]
        public void RedisDownGivesNoDatabaseInsteadOfThrowing()
        {
            Assert.Null(new RedisServer("127.0.0.1:15121").GetDataBase(0));
        }
    }
}
