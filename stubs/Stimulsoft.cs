// Stand-in for Stimulsoft's report packages, which are not served here: only the members that
// HomeController calls. It has no licensed mode: whatever key is set, its page is an unlicensed trial.
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Stimulsoft.Base
{
    public static class StiLicense
    {
        public static string Key { get; set; }
    }
}

namespace Stimulsoft.Report
{
    public class StiReport
    {
        public string Content { get; private set; }

        public void Load(string path)
        {
            Content = File.ReadAllText(path);
        }
    }
}

namespace Stimulsoft.Report.Mvc
{
    public static class StiNetCoreHelper
    {
        public static string MapWebRootPath(Controller controller, string path)
        {
            return controller.Server.MapPath("~" + path);
        }
    }

    public static class StiNetCoreViewer
    {
        public static ActionResult GetReportResult(Controller controller, StiReport report)
        {
            return new ContentResult
            {
                ContentType = "text/html",
                Content = "<p>Unlicensed trial</p><pre>" + HttpUtility.HtmlEncode(report.Content) + "</pre>"
            };
        }

        public static ActionResult ViewerEventResult(Controller controller)
        {
            return new EmptyResult();
        }
    }
}
