// Stand-in for the maker's background service installer (NPService): no Windows service is
// installed; each install/uninstall request is appended as one JSON line to
// %AppData%\Netpower\NPService.log.
using System.Threading.Tasks;
using Netpower;
using Newtonsoft.Json;

namespace NPService
{
    /// <summary>安装服务时登记的来源信息：应用、包、渠道、版本与推广计划各 ID</summary>
    public class NPServiceInstallerArgs
    {
        public string SourceName { get; set; }
        public string SourcePackage { get; set; }
        public string SourcePlatform { get; set; }
        public string SourceVersion { get; set; }
        public string Sem_PlanId { get; set; }
        public string Sem_CreativeId { get; set; }
        public string Sem_Kid { get; set; }
        public string Sem_GroupId { get; set; }
        public string Sem_ClickId { get; set; }
    }

    public static class NPServiceInstaller
    {
        public static Task InstallAsync(NPServiceInstallerArgs args)
        {
            StandInFiles.AppendLine("NPService.log", "install " + JsonConvert.SerializeObject(args));
            return Task.CompletedTask;
        }

        public static void Uninstall()
        {
            StandInFiles.AppendLine("NPService.log", "uninstall");
        }
    }
}
