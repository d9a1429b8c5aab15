using Video.Common.Attributes;
using Video.Common.Helpers.Impls;
using Video.Common.Infrastructure;

namespace Video.Common.Helpers
{
    /// <summary>
    /// 执行
    /// </summary>
    [DefaultImplementType(typeof(ExecuteHelper))]
    public interface IExecuteHelper : IHelper
    {

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="options">执行参数</param>
        void Run(string fileName, ExecuteOptions options);

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="arguments">传递参数</param>
        void Run(string fileName, string arguments);

        /// <summary>
        /// 运行并获取退出码
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="options">执行参数</param>
        /// <returns>退出码</returns>
        int RunAndGetExitCode(string fileName, ExecuteOptions options);

        /// <summary>
        /// 运行并获取退出码
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="arguments">传递参数</param>
        /// <returns>退出码</returns>
        int RunAndGetExitCode(string fileName, string arguments);


        /// <summary>
        /// 运行并获取输出
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="options">执行参数</param>
        /// <returns>输出信息（包括标准输出和错误输出）</returns>
        string RunAndGetOutput(string fileName, ExecuteOptions options);

        /// <summary>
        /// 运行并获取输出
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="arguments">传递参数</param>
        /// <returns>输出信息（包括标准输出和错误输出）</returns>
        string RunAndGetOutput(string fileName, string arguments);



    }
}
