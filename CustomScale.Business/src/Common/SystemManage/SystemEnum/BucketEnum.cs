/*
 * Two parallel sets of bucket labels numbered 01 to 24: BucketType_NO_nn has value n (1–24) and
 * Bucket_NO_nn has 100 + n (101–124), so the same number in the two sets differs by exactly 100.
 */
namespace CustomScale.Business.Common.SystemManage.SystemEnum
{
    /// <summary>
    /// 桶标签
    /// </summary>
    public enum BucketEnum
    {
        #region BucketType_NO_XX

        /// <summary>
        /// Names pad the number to two digits while values do not, e.g. BucketType_NO_07 = 7.
        /// </summary>
        BucketType_NO_01 = 1,

        BucketType_NO_02 = 2,

        BucketType_NO_03 = 3,

        BucketType_NO_04 = 4,

        BucketType_NO_05 = 5,

        BucketType_NO_06 = 6,

        BucketType_NO_07 = 7,

        BucketType_NO_08 = 8,

        BucketType_NO_09 = 9,

        BucketType_NO_10 = 10,

        BucketType_NO_11 = 11,

        BucketType_NO_12 = 12,

        BucketType_NO_13 = 13,

        BucketType_NO_14 = 14,

        BucketType_NO_15 = 15,

        BucketType_NO_16 = 16,

        BucketType_NO_17 = 17,

        BucketType_NO_18 = 18,

        BucketType_NO_19 = 19,

        BucketType_NO_20 = 20,

        BucketType_NO_21 = 21,

        BucketType_NO_22 = 22,

        BucketType_NO_23 = 23,

        BucketType_NO_24 = 24,

        #endregion

        #region Bucket_NO_XX

        /// <summary>
        /// Value 100 + n, e.g. Bucket_NO_15 = 115; 25 to 100 have no member.
        /// </summary>
        Bucket_NO_01 = 101,

        Bucket_NO_02 = 102,

        Bucket_NO_03 = 103,

        Bucket_NO_04 = 104,

        Bucket_NO_05 = 105,

        Bucket_NO_06 = 106,

        Bucket_NO_07 = 107,

        Bucket_NO_08 = 108,

        Bucket_NO_09 = 109,

        Bucket_NO_10 = 110,

        Bucket_NO_11 = 111,

        Bucket_NO_12 = 112,

        Bucket_NO_13 = 113,

        Bucket_NO_14 = 114,

        Bucket_NO_15 = 115,

        Bucket_NO_16 = 116,

        Bucket_NO_17 = 117,

        Bucket_NO_18 = 118,

        Bucket_NO_19 = 119,

        Bucket_NO_20 = 120,

        Bucket_NO_21 = 121,

        Bucket_NO_22 = 122,

        Bucket_NO_23 = 123,

        Bucket_NO_24 = 124,
        #endregion
    }
}
