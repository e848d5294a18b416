using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Selmerel.Core.UsageTrackingService
{
    [GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void UploadUsageStatsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
