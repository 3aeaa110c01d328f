/*
 * Gives tests one site process on a fresh database, plus the means to use it. Browsers keep their
 * own sessions, the database can be queried directly, and helpers build quizzes and approved
 * students through the site's own pages. The fixture's constructor must run first, since Query
 * reads the database path it sets and every browser targets its fixed Url.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace TestSystem.Tests;

// Starts the site the way the README does, on a fresh database, once for all tests.
public sealed class Site : IDisposable
{
    /// <summary>
    /// The port must match the 18080 passed to the start script below.
    /// </summary>
    public const string Url = "http://127.0.0.1:18080/";
    readonly Process start;
    static string db;

    public Site()
    {
        // Walks up from the test binary's folder to the first folder that holds the start script,
        // and treats it as the root.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start"))) root = Path.GetDirectoryName(root);
        db = Path.Combine(root, "src", "App_Data", "testsystem.db");
        // Deleting the database before the start gives each run a fresh one.
        File.Delete(db);
        start = Process.Start(new ProcessStartInfo(Path.Combine(root, "start"), "18080"));
        // The home page is requested every 2 seconds, and the exception filter lets the 121st
        // failure through, so startup gets about four minutes before the fixture fails. Read also
        // throws on a non-success status, so the site must answer successfully.
        for (var tries = 0; ; tries++)
        {
            try { new Browser().Get(""); return; }
            catch (Exception) when (tries < 120) { Thread.Sleep(2000); }
        }
    }

    /// <summary>
    /// Kill(true) ends the whole process tree the start script began, not just the script.
    /// </summary>
    public void Dispose() => start.Kill(true);

    // What the sqlite3 shell prints for a query of the site's database.
    public static string Query(string sql)
    {
        // The database path and the SQL are passed as separate arguments, and the output is
        // trimmed of its trailing newline.
        var shell = Process.Start(new ProcessStartInfo("sqlite3", new[] { db, sql }) { RedirectStandardOutput = true });
        return shell.StandardOutput.ReadToEnd().Trim();
    }

    // Posts a form of the page at path with the page's anti-forgery token.
    public static string PostWithToken(Browser browser, string path, string page, bool get = true)
    {
        // The same browser loads the page and posts, so the token matches that session's
        // anti-forgery cookie.
        var html = get ? browser.Get(page) : browser.Post(page);
        var token = Regex.Match(html, @"name=""__RequestVerificationToken"" type=""hidden"" value=""([^""]+)""").Groups[1].Value;
        // Only the token is posted; the target's parameters travel in the path's query string.
        return browser.Post(path, "__RequestVerificationToken", token);
    }

    public static int NewQuiz(Browser admin, string title, string instructor, int questions,
        string upload = "2026-01-01", string expiry = "2099-01-01")
    {
        // Every quiz gets mark 2 and pass percent 50, and the default expiry keeps it open for
        // students.
        var page = admin.Post("Admin/AddQuiz", "tittle", title, "instructor", instructor, "uploadby", "admin",
            "singlemark", "2", "passingpercent", "50", "uploaddate", upload, "expirydate", expiry);
        // The new quiz's id is read from the "Quiz N:" text of the response.
        var quizId = Regex.Match(page, @"Quiz (\d+):").Groups[1].Value;
        for (var i = 1; i <= questions; i++)
            admin.Post("Admin/AddQuizQuestion", "quizid", quizId, "question1", title + " q" + i,
                "opt1", "a", "opt2", "b", "opt3", "c", "opt4", "d", "ans", "2");
        return int.Parse(quizId);
    }

    public static Browser Admin()
    {
        var admin = new Browser();
        Assert.Contains("<h1>Admin</h1>", admin.SignIn("admin", "admin123"));
        return admin;
    }

    // Signs a new student up, has the admin approve them, and signs them in.
    public static Browser NewStudent(string id)
    {
        var student = new Browser();
        student.Post("Home/SignUp", "fullname", id, "signupid", id, "signuppsw", "pw", "signupretypepsw", "pw");
        // A separate admin session approves the id before the student signs in.
        Admin().Post("Admin/RequestHandler", "userids", id);
        Assert.Contains("<h1>Student</h1>", student.SignIn(id, "pw"));
        return student;
    }
}

/// <summary>
/// xUnit builds one Site for all classes in this collection and disposes of it after the last one.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

// A browser: keeps its cookies and sends this site as the Referer, as following the site's own links does.
public sealed class Browser
{
    readonly HttpClient http;

    public Browser(string referer = Site.Url, bool redirect = true)
    {
        // Each Browser has its own cookie container, and so its own session.
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = redirect })
            { BaseAddress = new Uri(Site.Url) };
        // A null referer sends none, as when a page is opened directly.
        if (referer != null) http.DefaultRequestHeaders.Referrer = new Uri(referer);
    }

    /// <summary>
    /// Send returns the response unchecked, for tests that expect an error or redirect status.
    /// </summary>
    public HttpResponseMessage Send(string path) => http.GetAsync(path).Result;

    public string Get(string path) => Read(http.GetAsync(path).Result);

    public string Post(string path, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        // Fields are name and value pairs in turn; an odd count throws on the last index.
        for (var i = 0; i < fields.Length; i += 2) form.Add(new(fields[i], fields[i + 1]));
        return Read(http.PostAsync(path, new FormUrlEncodedContent(form)).Result);
    }

    public string SignIn(string id, string password) => Post("Home/Login", "loginid", id, "loginpassword", password);

    static string Read(HttpResponseMessage response)
    {
        var body = response.Content.ReadAsStringAsync().Result;
        // A failing status fails the test, with the page body as the message.
        Assert.True(response.IsSuccessStatusCode, body);
        return body;
    }
}
