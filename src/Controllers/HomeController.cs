using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;

namespace TestSystem.Controllers;

public class HomeController : Controller
{
	private readonly IConfiguration _config;

	public HomeController(IConfiguration config)
	{
		_config = config;
		var licenseKey = _config.GetValue<string>("StimulsoftKey");
		// StiLicense.Key is static, so each request's controller construction resets it
		// process-wide; a missing config entry assigns null.
		StiLicense.Key = licenseKey;
	}
	public IActionResult Index()
	{
		return View();
	}

	public IActionResult GetPrinter()
	{
		StiReport report = new();
		report.Load(StiNetCoreHelper.MapWebRootPath(this, "/report.mrt"));
		return StiNetCoreViewer.GetReportResult(this, report);
	}

	public IActionResult ViewerEventPrinter()
	{
		// Every viewer event first runs a full blocking collection and waits for pending
		// finalizers.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.SuppressFinalize(this);
		return StiNetCoreViewer.ViewerEventResult(this);
	}
}
