namespace AutoScale.UserControls
{
    /// <summary>
    /// Shared style enums for the dashboard controls. CellFontColor is read by SingleCell1, so
    /// members added there also need a case in its Loaded handler, or they show as white.
    /// </summary>
    public class uc
    {
        /// <summary>
        /// 台车料框样式
        /// </summary>
        public enum UserControlStyles
        {
            /// <summary>
            /// 无外阔
            /// </summary>
            NoCorner,
            /// <summary>
            /// 右下外阔
            /// </summary>
            RightDownCorner,
            /// <summary>
            /// 右上外阔
            /// </summary>
            RightUpCorner,
            /// <summary>
            /// 左下外阔
            /// </summary>
            LeftDownCorner,
            /// <summary>
            /// 左上外阔
            /// </summary>
            LeftUpCorner,
            /// <summary>
            /// 左侧外阔
            /// </summary>
            LeftSide,
            /// <summary>
            /// 右侧外扩
            /// </summary>
            RightSide,
            /// <summary>
            /// 上侧外扩
            /// </summary>
            UpSide,
            /// <summary>
            /// 下侧外扩
            /// </summary>
            DownSide,
            /// <summary>
            /// 无外阔Cneter
            /// </summary>
            NoCornerCenter,
            /// <summary>
            /// 左右外阔
            /// </summary>
            BothSide,
            /// <summary>
            /// 右侧外阔Center
            /// </summary>
            RightBothCorner,

            /// <summary>
            /// 左上角外阔报表用
            /// </summary>
            LeftUpCornerShowPartName,
            /// <summary>
            /// 左下角外阔报表用
            /// </summary>
            LeftDownCornerShowPartName,
            // The names FT0CT0MT0 gives the right-end and the inner column styles
            RightCorner = RightSide,
            Normal = NoCorner,
        }

        /// <summary>
        /// 料框字体颜色
        /// </summary>
        public enum CellFontColor
        {
            /// <summary>
            /// Order matters only as default value: an unset FontColor is White.
            /// </summary>
            White,
            Green,
            Red,
            /// <summary>
            /// SingleCell1 has no case for Black, so it renders as white.
            /// </summary>
            Black
        }

        /// <summary>
        /// 料框颜色
        /// </summary>
        public enum BucketsColor
        {
            Default,
            Red,
            Blue
        }

        /// <summary>
        /// 工单读条颜色
        /// </summary>
        public enum WoScheduleColor
        {
            Finished,
            Running,
            Waiting
        }
    }
}
