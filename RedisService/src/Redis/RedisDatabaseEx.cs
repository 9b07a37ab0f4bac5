/*
 * Wraps a StackExchange.Redis IDatabase with string and hash helpers; most of them do nothing or
 * return null when no database is set, and they log any exception instead of throwing it. Its
 * control-address methods run a handshake on a string key. A request stores a 13-character
 * millisecond timestamp at offset 90 and a "1" flag at offset 0 for a read or offset 2 for a
 * write. The Check methods then poll until that flag reads "0" or ten seconds pass. Read results
 * are taken from field Value of a hash named "H" plus the key, and written values go to its
 * WriteValue field. The CreateGroup overloads fill in defaults and hand the device list to
 * RedisGroup, which drives these calls from timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RedisService.DeviceItem;
using StackExchange.Redis;

namespace RedisService.Redis
{
    public class RedisDatabaseEx
    {
        /// <summary>
        /// Backing field for RedisDatabase; RedisServer.GetDataBase sets it, and until it is set
        /// most helpers below do nothing or return null.
        /// </summary>
        private IDatabase _RedisDatabase = null;

        public bool WLog { get; set; }

        public IDatabase RedisDatabase
        {
            get { return _RedisDatabase; }
            set { _RedisDatabase = value; }
        }

        /// <summary>
        /// Returns the string stored at Key, or null when no database is set or the read throws, in
        /// which case the exception is logged.
        /// </summary>
        public string GetStringValue(string Key)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    RedisValue rv = RedisDatabase.StringGet(Key);
                    return rv.ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return null;
            }
        }

        public string GetHashValue(string Hash, string Key)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    RedisValue rv = RedisDatabase.HashGet(Hash, Key);
                    return rv.ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// Copies every field of the hash into a new dictionary, keeping the first entry if a name
        /// repeats. A missing hash gives an empty dictionary, while no database or a failure gives
        /// null.
        /// </summary>
        public Dictionary<string, string> GetHashALL(string Hash)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    Dictionary<string,string> Result = new Dictionary<string, string>();
                    HashEntry[] hashs = RedisDatabase.HashGetAll(Hash);
                    foreach (HashEntry he in hashs)
                    {
                        if (!Result.ContainsKey(he.Name))
                        {
                            Result.Add(he.Name,he.Value);
                        }
                        
                    }
                    return Result;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// Compares the numeric strings stored at HT001 and HT002 and returns true when HT001
        /// exceeds HT002 by more than TimeOut; for example 5000 and 3500 with TimeOut 1000 give
        /// 1500 &gt; 1000, so true. Every other path also returns true: a blank or non-numeric
        /// value, a number too large for long, or any exception, including one from a null
        /// RedisDatabase. False comes back only for a numeric gap no larger than TimeOut.
        /// </summary>
        public bool GetCommunication(int TimeOut)
        {
            try
            {
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^[0-9]+$");

                string H1 = RedisDatabase.StringGet("HT001");
                string H2 = RedisDatabase.StringGet("HT002");

                if (!string.IsNullOrWhiteSpace(H1) && !string.IsNullOrWhiteSpace(H2))
                {
                    // The digits-only check runs on trimmed text; long.Parse accepts surrounding
                    // whitespace by default, so padded numbers still parse.
                    if (reg.Match(H1.Trim()).Success && reg.Match(H2.Trim()).Success)
                    {
                        if (long.Parse(H1) - long.Parse(H2) > TimeOut)
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return true;
            }
        }

        /// <summary>
        /// Sets the whole string at Key with FireAndForget, so the call returns without waiting and
        /// a server-side error is not reported here.
        /// </summary>
        public void UpdateStringValue(string Key, string Value)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    RedisDatabase.StringSet(Key, Value, flags: StackExchange.Redis.CommandFlags.FireAndForget);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Overwrites characters of the string at Key starting at StartIndex and leaves the rest of
        /// the string unchanged.
        /// </summary>
        public void UpdateStringValue(string Key, string Value, int StartIndex, int Length)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    // Cuts Value to Length characters or pads it on the right with spaces, so
                    // exactly Length characters are written: with Length 5, "AB" becomes "AB   "
                    // and "ABCDEFG" becomes "ABCDE".
                    string temp = String.Format("{0,-" + Length + "}", Value.Substring(0, Value.Length >= Length ? Length : Value.Length));
                    RedisDatabase.StringSetRange(Key, StartIndex, temp, StackExchange.Redis.CommandFlags.FireAndForget);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Sets one hash field and, unlike the string setters, waits for the server's reply, so a
        /// failure reaches the catch and the log.
        /// </summary>
        public void UpdateHashValue(string Hash, string Key, string Value)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    RedisDatabase.HashSet(Hash, Key, Value, When.Always, CommandFlags.None);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Returns milliseconds since the Unix epoch measured from local time (DateTime.Now), not
        /// UTC; Duration() keeps the difference positive. Present-day values have 13 digits, the
        /// width of the timestamp field used by the control-address methods.
        /// </summary>
        public long GetTimeline()
        {
            TimeSpan ts1 = new TimeSpan(DateTime.Now.Ticks);
            TimeSpan ts2 = new TimeSpan(new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks);
            TimeSpan ts = ts1.Subtract(ts2).Duration();
            return (long)ts.TotalMilliseconds;
        }

        /// <summary>
        /// Key names the hash and Value names the field that is removed from it.
        /// </summary>
        public void DeleteHashValue(string Key, string Value)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    RedisDatabase.HashDelete(Key, Value);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Deletes the whole key, whatever its type, not only hash fields.
        /// </summary>
        public void DeleteAllHashValue(string Key)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    RedisDatabase.KeyDelete(Key);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        #region 控制地址區域（写入控制位）

        /// <summary>
        /// Starts a write request for Key in three steps. The value goes into field WriteValue of
        /// hash "H"+Key, the current timestamp goes into offsets 90 to 102 of the string Key, and
        /// "1" goes into offset 2. HashSet waits for its reply before the flag is raised, so the
        /// value is already stored when offset 2 reads "1". CheckWriteComplete reads the same
        /// offsets, so the positions must match between the two methods.
        /// </summary>
        public void WriteControlAddr(string Key, string Value)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    RedisDatabase.HashSet(string.Format("H{0}",Key), "WriteValue", Value, When.Always, CommandFlags.None);
                    long timeline = GetTimeline();
                    // Fixes the timestamp at 13 characters, truncating a longer one or padding a
                    // shorter one with spaces, so it fills offsets 90 to 102 exactly.
                    string temp = String.Format("{0,-13}", timeline.ToString().Substring(0, timeline.ToString().Length >= 13 ? 13 : timeline.ToString().Length));
                    RedisDatabase.StringSetRange(Key, 90, temp, StackExchange.Redis.CommandFlags.FireAndForget);
                    // The integer 1 is sent as the text "1", one character at offset 2.
                    RedisDatabase.StringSetRange(Key, 2, 1, StackExchange.Redis.CommandFlags.FireAndForget);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Starts a read request: the same 13-character timestamp at offset 90 of the string Key,
        /// and "1" at offset 0, the flag that CheckReadComplete watches.
        /// </summary>
        public void ReadControlAddr(string Key)
        {
            try
            {
                if (RedisDatabase != null)
                {
                    long timeline = GetTimeline();
                    string temp = String.Format("{0,-13}", timeline.ToString().Substring(0, timeline.ToString().Length >= 13 ? 13 : timeline.ToString().Length));
                    RedisDatabase.StringSetRange(Key, 90, temp, StackExchange.Redis.CommandFlags.FireAndForget);
                    RedisDatabase.StringSetRange(Key, 0, 1, StackExchange.Redis.CommandFlags.FireAndForget);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        /// <summary>
        /// Polls a write started by WriteControlAddr. Within ten seconds of the stored timestamp it
        /// returns OK once offset 2 reads "0" and Underway otherwise; after that it returns
        /// TimeOut. An exception also yields TimeOut, which ends RedisGroup's polling of that
        /// device.
        /// </summary>
        public OperationEnum CheckWriteComplete(string Key)
        {
            try
            {                
                // StringGetRange takes an inclusive end, so 90..102 returns the 13 timestamp
                // characters and 2..2 returns the single flag character.
                string TimeoutValue = RedisDatabase.StringGetRange(Key, 90, 102);
                string FlagValue = RedisDatabase.StringGetRange(Key, 2, 2);
                long timeline = GetTimeline();
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^[0-9]+$");
                long lTimeoutValue = 0;
                if (!string.IsNullOrWhiteSpace(TimeoutValue) && reg.Match(TimeoutValue.Trim()).Success)
                {
                    lTimeoutValue = long.Parse(TimeoutValue);
                }
                else
                {
                    // A missing or non-numeric timestamp is treated as written just now, so the
                    // request counts as in progress rather than timed out.
                    lTimeoutValue = timeline;
                }

                // Times out once the stamp is more than 10,000 ms old. With stamp 1,000,000 and
                // now 1,011,000, 1,001,000 > 1,000,000, so the result is TimeOut; at now 1,009,000
                // the flag is checked instead.
                if (!(timeline - 10*1000 > lTimeoutValue))
                {
                    if (FlagValue == "0")
                    {
                        return OperationEnum.OK;
                    }
                    return OperationEnum.Underway;    
                }
                
                return OperationEnum.TimeOut;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return OperationEnum.TimeOut;
            }
        }

        /// <summary>
        /// Read counterpart of CheckWriteComplete: it watches the flag at offset 0 under the same
        /// ten-second limit. On OK, Value is taken from field Value of hash "H"+Key; on every other
        /// result, including an exception, Value is set to an empty string.
        /// </summary>
        public OperationEnum CheckReadComplete(string Key,out string Value)
        {
            try
            {
                
                string TimeoutValue = RedisDatabase.StringGetRange(Key, 90, 102);
                string FlagValue = RedisDatabase.StringGetRange(Key, 0, 0);
                string ErrorFlagValue = RedisDatabase.StringGetRange(Key, 2, 2);
                long timeline = GetTimeline();
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^[0-9]+$");
                long lTimeoutValue = 0;
                if (!string.IsNullOrWhiteSpace(TimeoutValue) && reg.Match(TimeoutValue.Trim()).Success)
                {
                    lTimeoutValue = long.Parse(TimeoutValue);
                }
                else
                {
                    lTimeoutValue = timeline;
                }

                if (!(timeline - 10*1000 > lTimeoutValue))
                {
                    if (FlagValue == "0")
                    {
                        Value = GetHashValue(string.Format("H{0}",Key), "Value");
                        return OperationEnum.OK;
                    }
                    Value = "";
                    return OperationEnum.Underway;
                }
                Value = "";
                return OperationEnum.TimeOut;
            }
            catch (Exception ex)
            {
                Value = "";
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return OperationEnum.TimeOut;
            }
        }
        #endregion 控制地址區域

        #region 分组处理
        /// <summary>
        /// The CreateGroup overloads differ only in where the device list comes from and which
        /// settings are given. UpdateRate defaults to 100 ms and IsDataChange to false, and a null
        /// source gives null instead of a group.
        /// </summary>
        public RedisGroup CreateGroup(List<Device> devices, object TransactionID)
        {
            if (devices != null)
            {
                return CreateGroupTemp(devices, 100, false, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(List<Device> devices, bool IsDataChange, object TransactionID)
        {
            if (devices != null)
            {
                return CreateGroupTemp(devices, 100, IsDataChange, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(List<Device> devices, int UpdateRate, object TransactionID)
        {
            if (devices != null)
            {
                return CreateGroupTemp(devices, UpdateRate, false, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(List<Device> devices, int UpdateRate, bool IsDataChange, object TransactionID)
        {
            if (devices != null)
            {
                return CreateGroupTemp(devices, UpdateRate, IsDataChange, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(Group group, object TransactionID = null)
        {
            if (group != null)
            {
                return CreateGroupTemp(group.Devices, 100, false, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(Group group, bool IsDataChange, object TransactionID)
        {
            if (group != null)
            {
                return CreateGroupTemp(group.Devices, 100, IsDataChange, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(Group group, int UpdateRate, object TransactionID)
        {
            if (group != null)
            {
                return CreateGroupTemp(group.Devices, UpdateRate, false, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(Group group, int UpdateRate, bool IsDataChange, object TransactionID)
        {
            if (group != null)
            {
                return CreateGroupTemp(group.Devices, UpdateRate, IsDataChange, TransactionID);
            }
            return null;
        }

        public RedisGroup CreateGroup(DeviceService deviceService, string GroupName, object TransactionID)
        {
            if (deviceService != null)
            {
                // Takes the first group whose Name equals GroupName exactly; when none matches, no
                // group is created.
                Group temp = deviceService.Groups.Where(gn => gn.Name == GroupName).FirstOrDefault();
                if (temp != null)
                {
                    return CreateGroupTemp(temp.Devices, 100, false, TransactionID);
                }
                return null;
            }
            return null;
        }

        public RedisGroup CreateGroup(DeviceService deviceService, string GroupName, bool IsDataChange, object TransactionID)
        {
            if (deviceService != null)
            {
                Group temp = deviceService.Groups.Where(gn => gn.Name == GroupName).FirstOrDefault();
                if (temp != null)
                {
                    return CreateGroupTemp(temp.Devices, 100, IsDataChange, TransactionID);
                }
                return null;
            }
            return null;
        }

        public RedisGroup CreateGroup(DeviceService deviceService, string GroupName, int UpdateRate, object TransactionID)
        {
            if (deviceService != null)
            {
                Group temp = deviceService.Groups.Where(gn => gn.Name == GroupName).FirstOrDefault();
                if (temp != null)
                {
                    return CreateGroupTemp(temp.Devices, UpdateRate, false, TransactionID);
                }
                return null;
            }
            return null;
        }

        public RedisGroup CreateGroup(DeviceService deviceService, string GroupName, int UpdateRate, bool IsDataChange, object TransactionID)
        {
            if (deviceService != null)
            {
                Group temp = deviceService.Groups.Where(gn => gn.Name == GroupName).FirstOrDefault();
                if (temp != null)
                {
                    return CreateGroupTemp(temp.Devices, UpdateRate, IsDataChange, TransactionID);
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Every overload ends here; the new group keeps a reference to this instance for all of
        /// its Redis calls.
        /// </summary>
        private RedisGroup CreateGroupTemp(List<Device> devices, int UpdateRate, bool IsDataChange, object TransactionID)
        {
            return new RedisGroup(this, UpdateRate, devices, IsDataChange, TransactionID);
        }
        #endregion 分组处理

    }
}
