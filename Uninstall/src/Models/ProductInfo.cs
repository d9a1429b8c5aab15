namespace Uninstall.Models
{
    /// <summary>
    /// 产品 Uninstall 注册表键中的安装信息
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// 安装目录
        /// </summary>
        public string InstallLocation { get; set; }
    }
}
