/*
 * Integer control codes: formula and data start/request pairs, mode and platform commands in the
 * 50s and 70s, and 24 bucket-lock codes at 1000 + n.
 */
namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    public enum ControlEnum : int
    {
            /// <summary>
            /// Each start code sits one below its request code: formula is 1/2 and data is 6/7.
            /// </summary>
            PLCFormulaStart = 1,

            PLCFormulaRequest = 2,

            PLCDataStart = 6,

            PLCDataRequest = 7,

            Pause = 51,
            Auto = 55,
            Manual = 56,
            PlatformUp = 70,
            PlatformDn = 71,
            ConveyorJogLight = 72,

            #region BucketLock_NO_XX

            /// <summary>
            /// BucketLock_NO_nn = 1000 + n, e.g. BucketLock_NO_09 = 1009; these values overlap
            /// AlarmMessageEnum's machine alarms 1001–1017, so a raw int has to stay tied to its
            /// enum.
            /// </summary>
            BucketLock_NO_01 = 1001,

            BucketLock_NO_02 = 1002,

            BucketLock_NO_03 = 1003,

            BucketLock_NO_04 = 1004,

            BucketLock_NO_05 = 1005,

            BucketLock_NO_06 = 1006,

            BucketLock_NO_07 = 1007,

            BucketLock_NO_08 = 1008,

            BucketLock_NO_09 = 1009,

            BucketLock_NO_10 = 1010,

            BucketLock_NO_11 = 1011,

            BucketLock_NO_12 = 1012,

            BucketLock_NO_13 = 1013,

            BucketLock_NO_14 = 1014,

            BucketLock_NO_15 = 1015,

            BucketLock_NO_16 = 1016,

            BucketLock_NO_17 = 1017,

            BucketLock_NO_18 = 1018,

            BucketLock_NO_19 = 1019,

            BucketLock_NO_20 = 1020,

            BucketLock_NO_21 = 1021,

            BucketLock_NO_22 = 1022,

            BucketLock_NO_23 = 1023,

            BucketLock_NO_24 = 1024,
            #endregion
    }
}
