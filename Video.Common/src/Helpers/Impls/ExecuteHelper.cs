/*
 * Starts an external program hidden with redirected streams and turns its end into status events.
 * Each public Run variant checks the file name, supplies default options, then passes RunCore
 * either the caller's Process or a new one that it disposes afterwards. RunCore configures and
 * starts the process, copies the whole error stream into a log file, and stores the process in a
 * field. The Exited handler reads the exited process's code and raises Executed for exit code 0 or
 * Failed otherwise. A failure to start also raises Failed, and ProcessKill
 * ends a whole process tree through WMI and reports Failed as well.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text;
using Video.Common.Infrastructure;
using FFmpegCurrent.Enum;
using Video.Common.Helpers;

namespace Video.Common.Helpers.Impls
{
    /// <summary>
    /// 执行
    /// </summary>
    public class ExecuteHelper : IExecuteHelper
    {
        /// <summary>
        /// 转换状态发生改变
        /// </summary>
        public event EventHandler<VideoFFmepgConvert> ConvertStatusChanged;

        /// <summary>
        /// Holds the process from the latest RunCore call. Process_Exited clears it, so one
        /// instance tracks one process at a time.
        /// </summary>
        private Process currentProcess;

        /// <summary>
        /// 最近一次运行复制错误输出的日志文件
        /// </summary>
        private string logFile;

        /// <summary>
        /// 最近一次运行的标准输出，与错误输出同时读取，输出再多进程也不会卡住
        /// </summary>
        private System.Threading.Tasks.Task<string> outputTask;

        /// <summary>
        /// 运行核心
        /// </summary>
        /// <param name="process">进程</param>
        /// <param name="fileName">文件名</param>
        /// <param name="options">运行参数</param>
        public void RunCore(Process process, string fileName, ExecuteOptions options)
        {
            try
            {
                Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

                // RunCore is public and can be called directly, so it repeats the null-options
                // default that the Run overloads apply.
                if (options == null)
                {
                    options = new ExecuteOptions();
                }

                currentProcess = process;

                // Wraps the arguments in the /c switch that cmd.exe uses to run one command line
                // and exit. For example, -i a.mp4 b.avi becomes /c "-i a.mp4 b.avi". The wrapped
                // form is applied only when Arguments is not blank.
                var arguments = $"/c \"{options.Arguments}\"";

                process.StartInfo.FileName = fileName;

                if (!string.IsNullOrWhiteSpace(options.WorkingDirectory))
                {
                    process.StartInfo.WorkingDirectory = options.WorkingDirectory;
                }

                if (!string.IsNullOrWhiteSpace(options.Arguments))
                {
                    process.StartInfo.Arguments = arguments;
                }

                if (options.RunAdmin)
                {
                    process.StartInfo.Verb = "runas";
                }

                // When Encoding is null, the redirected streams keep their default encodings.
                if (options.Encoding != null)
                {
                    process.StartInfo.StandardErrorEncoding = options.Encoding;
                    process.StartInfo.StandardOutputEncoding = options.Encoding;
                }

                process.StartInfo.CreateNoWindow = true;

                // UseShellExecute must be false, or Start refuses the stream redirection set
                // below.
                process.StartInfo.UseShellExecute = false;

                process.StartInfo.RedirectStandardError = true;

                process.StartInfo.RedirectStandardOutput = true;

                // Without this setting, the Exited handler attached below would never fire.
                process.EnableRaisingEvents = true;

                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                process.OutputDataReceived += Process_OutputDataReceived;

                process.Exited += Process_Exited;

                // Start throws if fileName cannot be launched, and the catch below turns that into
                // a Failed event.
                process.Start();
                outputTask = process.StandardOutput.ReadToEndAsync();
                // Copying the error stream blocks until the program closes it, normally when it
                // exits, so RunCore returns only after the run is over.
                using (Stream stream = process.StandardError.BaseStream)
                {
                    logFile = string.Empty;
                    // The folder name is OutPutLogPath with Log appended as plain text, so the
                    // prefix needs its own trailing separator. A null prefix gives just Log,
                    // relative to the current directory. If this call creates the folder, the log
                    // goes into it. If the folder already exists, the log goes to a videoConverter
                    // folder under the user's documents folder.
                    if (!Directory.Exists(options.OutPutLogPath + "Log"))
                    {
                        Directory.CreateDirectory(options.OutPutLogPath + "Log");
                        logFile = options.OutPutLogPath + @"Log\log.txt";


                    }
                    else
                    {
                        var documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        if (!Directory.Exists(documents + "\\videoConverter"))
                        {
                            Directory.CreateDirectory(documents + "\\videoConverter");
                        }
                        logFile = documents + "\\videoConverter\\log.txt";


                    }
                    // File.Create overwrites any earlier file, so the log keeps only the latest
                    // run's error output.
                    using (FileStream fileStream = File.Create(logFile))
                    {
                        stream.CopyTo(fileStream);
                        fileStream.Close();
                    }
                    stream.Close();
                }
                if (options.WaitForExit)
                {
                    process.WaitForExit();
                }

            }
            catch (Exception ex)
            {

                // A failure during setup, start or logging is reported as Failed rather
                // than rethrown, and the process is closed here unless the caller supplied it.
                ConvertStatusChanged?.Invoke(this, VideoFFmepgConvert.Failed);
                if (process != options?.Process)
                {
                    process.Close();
                    process.Dispose();
                }
            }
            
        }

        /// <summary>
        /// 输出数据接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// 进程退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Process_Exited(object sender, EventArgs e)
        {
            // ExitCode is read from the process that exited, not the field a later run may have
            // replaced. One already closed by its using block has none and reports Failed.
            int? exitCode = null;
            try { exitCode = (sender as Process)?.ExitCode; } catch (InvalidOperationException) { }
            if (exitCode == 0)
            {
                ConvertStatusChanged?.Invoke(this, VideoFFmepgConvert.Executed);
            }
            else
            {
                ConvertStatusChanged?.Invoke(this, VideoFFmepgConvert.Failed);
            }
            currentProcess = null;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="options">执行参数</param>
        public void Run(string fileName, ExecuteOptions options)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

            if (options == null)
            {
                options = new ExecuteOptions();
            }

            // A Process supplied by the caller stays the caller's to dispose. Otherwise a new
            // Process is created and disposed once RunCore returns.
            if (options.Process != null)
            {
                this.RunCore(options.Process, fileName, options);
            }
            else
            {
                using (Process process = new Process())
                {
                    this.RunCore(process, fileName, options);
                }
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="arguments">传递参数</param>
        public void Run(string fileName, string arguments)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

            var options = new ExecuteOptions()
            {
                Arguments = arguments,
            };

            // A fresh options object has Process null, so a new Process is created and then
            // disposed after RunCore.
            if (options.Process != null)
            {
                this.RunCore(options.Process, fileName, options);
            }
            else
            {
                using (Process process = new Process())
                {
                    this.RunCore(process, fileName, options);
                }
            }
        }

        /// <summary>
        /// 运行并获取退出码
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="options">执行参数</param>
        /// <returns>退出码</returns>
        public int RunAndGetExitCode(string fileName, ExecuteOptions options)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

            if (options == null)
            {
                options = new ExecuteOptions();
            }

            // The exit code is read only after RunCore returns, which happens once the error
            // stream has ended.
            options.WaitForExit = true;

            if (options.Process != null)
            {
                this.RunCore(options.Process, fileName, options);

                return options.Process.ExitCode;
            }
            else
            {
                using (Process process = new Process())
                {
                    this.RunCore(process, fileName, options);

                    return process.ExitCode;
                }
            }
        }


        /// <summary>
        /// 运行并获取退出码
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="arguments">传递参数</param>
        /// <returns>退出码</returns>
        public int RunAndGetExitCode(string fileName, string arguments)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

            var options = new ExecuteOptions()
            {
                WaitForExit = true,
                Arguments = arguments,
            };

            if (options.Process != null)
            {
                this.RunCore(options.Process, fileName, options);

                return options.Process.ExitCode;
            }
            else
            {
                using (Process process = new Process())
                {
                    this.RunCore(process, fileName, options);

                    return process.ExitCode;
                }
            }
        }

        /// <summary>
        /// Returns standard output when it holds any non-blank text and falls back to standard
        /// error otherwise. For example, output made only of newlines yields the error text
        /// instead.
        /// </summary>
        private string GetProcessOutput(Process p)
        {
            var output = outputTask.Result;

            if (!string.IsNullOrWhiteSpace(output))
            {
                return output;
            }

            output = File.ReadAllText(logFile, p.StandardError.CurrentEncoding);

            return output;
        }

        /// <summary>
        /// 运行并获取输出
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="options">执行参数</param>
        /// <returns>输出信息（包括标准输出和错误输出）</returns>
        public string RunAndGetOutput(string fileName, ExecuteOptions options)
        {
            Verify.IsNullOrWhiteSpace(fileName, nameof(fileName));

            if (options == null)
            {
                options = new ExecuteOptions();
            }

            options.WaitForExit = true;

            if (options.Process != null)
            {
                this.RunCore(options.Process, fileName, options);

                return this.GetProcessOutput(options.Process);
            }
            else
            {
                using (Process process = new Process())
                {
                    this.RunCore(process, fileName, options);

                    return this.GetProcessOutput(process);
                }
            }
        }


        /// <summary>
        /// 运行并获取输出
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="arguments">传递参数</param>
        /// <returns>输出信息（包括标准输出和错误输出）</returns>
        public string RunAndGetOutput(string fileName, string arguments)
        {
            // Delegates to the options overload, so both share the same defaults and the same
            // rules for who owns the Process.
            return this.RunAndGetOutput(fileName, new ExecuteOptions
            {
                Arguments = arguments,

                WaitForExit = true,
            });
        }

        /// <summary>
        /// Kills a process tree depth first, following the Win32_Process ParentProcessID link in
        /// WMI. Each child's own children die before that child, and the given pid dies last.
        /// </summary>
        public static void KillProcessAndChildren(int pid)
        {


            // pid is an int, so the text concatenated into this WQL query can only be digits.
            ManagementObjectSearcher processSearcher = new ManagementObjectSearcher
                ("Select * From Win32_Process Where ParentProcessID=" +  pid);
            
            ManagementObjectCollection processCollection = processSearcher.Get();

            // We must kill child processes first!
            if (processCollection != null)
            {

                foreach (ManagementObject mo in processCollection)
                {
                    KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"])); //kill child processes(also kills childrens of childrens etc.)
                }
            }

            // GetProcessById throws ArgumentException when no process has that id, and that case
            // is ignored. Exceptions from Kill itself are not caught here.
            try
            {
                Process proc = Process.GetProcessById(pid);
                Console.WriteLine(pid);
                proc.Kill();
            }
            catch (ArgumentException)
            {

                // Process already exited.
            }

        }
        /// <summary>
        /// Ends the tree of options.Process if it is still running, then clears the property and
        /// raises Failed, so a stop is reported the same way as a failed conversion.
        /// </summary>
        public void ProcessKill(ExecuteOptions options)
        {
            if (options == null)
            {
                return;
            }

            try
            {
                // A null Process, or an error from HasExited or from the kill, lands in the empty
                // catch, so the reset and the event below still run.
                if (!options.Process.HasExited)
                {
                    KillProcessAndChildren(options.Process.Id);
                }
                

            }
            catch(Exception ex)
            {

            }

           
            options.Process = null;
            ConvertStatusChanged?.Invoke(this, VideoFFmepgConvert.Failed);
        }
    }
}
