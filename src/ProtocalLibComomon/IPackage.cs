namespace ProtocalLibComomon
{
    /// <summary>
    /// 下发或回读的数据包
    /// </summary>
    public interface IPackage
    {
    }
}
