namespace AutoScale.Business.Common.File
{
    /// <summary>
    /// 文件操作. Each station screen holds one (field ff); none of its slices calls a member of it.
    /// </summary>
    public class FileFunction
    {
    }
}
