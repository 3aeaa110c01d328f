/*
 * Handles sign-in and sign-up against the Users table and serves a Stimulsoft report viewer. Login
 * finds the user by id, checks the hashed password and approval flag, stores the id in Session and
 * redirects by user type. SignUp adds unapproved students with hashed passwords, and both actions
 * re-render Index with the model on failure.
 */
using System.Configuration;
using System.Web.Helpers;
using System.Web.Mvc;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using TestSystem.Models;
using TestSystem.ViewModels;

namespace TestSystem.Controllers;

public class HomeController : Controller
{
	TestsystemEntities db = new TestsystemEntities();

	/// <summary>
	/// Sets the Stimulsoft license from app settings on each construction, before any report action
	/// runs.
	/// </summary>
	public HomeController()
	{
		var licenseKey = ConfigurationManager.AppSettings["StimulsoftKey"];
		StiLicense.Key = licenseKey;
	}
	public ActionResult Index()
	{
		return View();
	}

	[HttpPost]
	public ActionResult Login(loginModel model)
	{
		// Null inputs become empty strings before lookup and verification. An unknown id and a
		// wrong password give the same message, and approval != true also rejects a null approval.
		User user = db.Users.Find(model.loginid ?? "");
		if (user == null || !Crypto.VerifyHashedPassword(user.password, model.loginpassword ?? ""))
		{
			ModelState.AddModelError("", "Wrong id or password.");
		}
		else if (user.approval != true)
		{
			ModelState.AddModelError("", "Your sign-up is not approved yet.");
		}
		else
		{
			Session["loginid"] = user.userid;
			return RedirectToAction("Index", user.usertype == "admin" ? "Admin" : "Student");
		}
		return View("Index", model);
	}

	[HttpPost]
	public ActionResult SignUp(loginModel model)
	{
		// A taken id adds a model error, which makes ModelState invalid, so the insert below is
		// skipped.
		if (db.Users.Find(model.signupid ?? "") != null)
		{
			ModelState.AddModelError("", "This id is already taken.");
		}
		if (ModelState.IsValid)
		{
			db.Users.Add(new User { userid = model.signupid, password = Crypto.HashPassword(model.signuppsw ?? ""), fullname = model.fullname, usertype = "student", approval = false });
			db.SaveChanges();
			ViewBag.Message = "Signed up: you can sign in once an admin approves you.";
		}
		return View("Index", model);
	}

	public ActionResult GetPrinter()
	{
		StiReport report = new();
		report.Load(StiNetCoreHelper.MapWebRootPath(this, "/report.mrt"));
		return StiNetCoreViewer.GetReportResult(this, report);
	}

	public ActionResult ViewerEventPrinter()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.SuppressFinalize(this);
		return StiNetCoreViewer.ViewerEventResult(this);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing) db.Dispose();
		base.Dispose(disposing);
	}
}
