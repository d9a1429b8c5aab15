namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 存入 LiteDB 的数据模型标记（实现类都带 int Id）
    /// </summary>
    public interface DBModel
    {
    }
}
