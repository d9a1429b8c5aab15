namespace WMMediaPlayer.AnalysisReportEnum
{

    /// <summary>
    /// 3个公司 全平台转化类型
    /// 6.4.54军团广告（内含导出所需要的客户端码）
    /// SemConvertType
    /// </summary>
    public enum SemConvertType
    {
        /// <summary>
        /// 1 访问 
        /// </summary>
        Visit = 1,

        /// <summary>
        /// 4 激活
        /// </summary>
        Active = 4,

        /// <summary>
        /// 6 下载
        /// </summary>
        Download = 6,

        /// <summary>
        /// 20 VIP 访问
        /// </summary>
        VIPVisit = 20,

        /// <summary>
        /// 90 购买
        /// </summary>
        Purchase = 90,

        /// <summary>
        /// 49 登录
        /// </summary>
        Login = 49,

        /// <summary>
        ///  51 有效激活
        /// </summary>
        ValidUser = 51,

        /// <summary>
        ///销售转化 56安装
        /// </summary>
        Install = 56,


        /// <summary>
        /// 10 新用户充值
        /// </summary>
        NewUserPayment = 10,

        /// <summary>
        /// 27  充值金额
        /// </summary>
        PaymentAmount = 27,
    }
}
