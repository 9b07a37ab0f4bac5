namespace Common
{
    /// <summary>
    /// 文件操作: SaveFile / AssemblyDirectory 等沿用 MIMETIA.Interface 的文件操作类
    /// </summary>
    public class FilesOperation : MIMETIA.Interface.Log.FilesOperation
    {
    }
}
