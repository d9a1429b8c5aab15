/*
 * Holds the parsed command line in the static Value so any page can read it, and can turn that
 * value back into an argument array.
 */
using CommandLine;

namespace Uninstall
{
    public class CommandArgs
    {
        public static CommandArgs Value { get; private set; }

        /// <summary>
        /// Returns true only when the parser produced a non-null value; any exception yields false
        /// and leaves Value unchanged.
        /// </summary>
        public static bool TryParseFrom(string[] args)
        {
            try
            {
                var result = CommandLine.Parser.Default.ParseArguments<CommandArgs>(args);
                Value = result.Value;
                return Value != null;
            }
            catch
            {
                return false;
            }
        }

        public static string[] GetArgs()
        {
            if (Value == null) return new string[0];
            try
            {
                return CommandLine.Parser.Default.FormatCommandLineArgs(Value);
            }
            catch
            {
                return new string[0];
            }
        }

        /// <summary>
        /// 主程序的目录。
        /// </summary>
        [Option('l', "app-location", Required = false, HelpText = "主程序的目录。")]
        public string AppLocation { get; set; }
    }
}
