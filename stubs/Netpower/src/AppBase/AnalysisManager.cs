// Stand-in for the maker's analytics service (Netpower.AppBase Analysis, Netpower.Analysis.Models):
// instead of sending to the server, each event is appended as one JSON line to
// %AppData%\Netpower\Analysis.log.
using System;
using System.Collections.Generic;
using Netpower.Analysis.Models;
using Newtonsoft.Json;

namespace Netpower.AppBase
{
    public class AnalysisManager
    {
        public void SendEvent(CustomEventData data)
        {
            StandInFiles.AppendLine("Analysis.log", JsonConvert.SerializeObject(data));
        }

        public void SendExceptionEvent(Exception ex)
        {
            SendEvent(new CustomEventData { EventName = "Exception", Params = new CustomEventParams { { ex.GetType().FullName, ex.Message } } });
        }
    }
}

namespace Netpower.Analysis.Models
{
    public class CustomEventData
    {
        public string EventName { get; set; }
        public CustomEventParams Params { get; set; }
    }

    public class CustomEventParams : Dictionary<string, string>
    {
    }
}
