/*
 * Checks sign-in, sign-up, the report page and the referer redirect, using fresh browsers on the
 * shared site, each with user ids of its own.
 */
using System.Net;
using Xunit;

namespace TestSystem.Tests;

[Collection("site")]
public class HomeTests
{
    [Fact]
    public void AdminAndApprovedStudentSignIn()
    {
        Site.Admin();
        Site.NewStudent("home1");
        // The stored password is not the plain one the student chose.
        Assert.NotEqual("pw", Site.Query("select password from User where userid = 'home1'"));
    }

    [Fact]
    public void SignInRefusesWrongPasswordAndUnapprovedUser()
    {
        var browser = new Browser();
        Assert.Contains("Wrong id or password.", browser.SignIn("admin", "wrong"));
        // A sign-up waits for approval: it shows in the admin's list, but the user can't sign in
        // yet.
        browser.Post("Home/SignUp", "fullname", "Una", "signupid", "home2", "signuppsw", "pw", "signupretypepsw", "pw");
        Assert.Contains("home2", Site.Admin().Get("Admin/Approval"));
        Assert.Contains("not approved yet", browser.SignIn("home2", "pw"));
    }

    [Fact]
    public void SignUpRefusesMismatchedRetypeAndTakenId()
    {
        var browser = new Browser();
        // A mismatched retype creates no account, so the id can't sign in afterwards.
        Assert.Contains("Password Mismatched", browser.Post("Home/SignUp", "fullname", "M", "signupid", "home3", "signuppsw", "a", "signupretypepsw", "b"));
        Assert.Contains("Wrong id or password.", browser.SignIn("home3", "a"));
        // A taken id is refused, and its owner still signs in with the old password.
        Assert.Contains("already taken", browser.Post("Home/SignUp", "fullname", "T", "signupid", "admin", "signuppsw", "a", "signupretypepsw", "a"));
        Assert.Contains("<h1>Admin</h1>", browser.SignIn("admin", "admin123"));
    }

    [Fact]
    public void ReportShowsTheReportFileAsAnUnlicensedTrial()
    {
        var browser = new Browser();
        Assert.Contains("/Home/GetPrinter", browser.Get(""));
        // The report page shows the report file's text under the unlicensed-trial notice, and the
        // viewer event answers with an empty body.
        var page = browser.Get("Home/GetPrinter");
        Assert.Contains("Unlicensed trial", page);
        Assert.Contains("TestSystem report", page);
        Assert.Equal("", browser.Get("Home/ViewerEventPrinter"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("http://elsewhere.test/")]
    public void PagesOpenedWithoutALinkOfThisSiteGoHome(string referer)
    {
        // Redirects are not followed, so the 302 itself and its target "/" can be checked; a
        // missing referer and a foreign one are treated the same.
        var response = new Browser(referer, redirect: false).Send("Admin/Index");
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
        Assert.Equal("/", response.Headers.Location.OriginalString);
    }
}
