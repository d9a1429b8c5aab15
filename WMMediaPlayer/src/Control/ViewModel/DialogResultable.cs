namespace WMMediaPlayer.Control.ViewModel
{
    /// <summary>
    /// 对话框结果：Result 是否接受，Entity 附带的值（如“不再提示”的勾选）
    /// </summary>
    public class DialogResultable
    {
        public bool Result { get; set; }

        public object Entity { get; set; }
    }
}
