/*
 * Drives the administrator's pages over HTTP against the one running site that every test in the
 * "site" collection shares. Because of that, each test makes its own quizzes and students under
 * names no other test uses, and checks only what those records produce. Pages are read as HTML
 * strings and checked by substring, row count or regular expression. The admin password is changed
 * and then set back within a single test, since every other test signs in with the first one.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace TestSystem.Tests;

/// <summary>
/// Being in the "site" collection, these tests run one at a time with the other classes' tests, so
/// no test sees another's half-done change.
/// </summary>
[Collection("site")]
public class AdminTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a freshly signed-in admin
    /// session.
    /// </summary>
    readonly Browser admin = Site.Admin();

    /// <summary>
    /// Escaping makes the text match literally, so "&lt;tr&gt;" counts only that exact tag.
    /// </summary>
    static int Count(string page, string text) => Regex.Matches(page, Regex.Escape(text)).Count;

    [Fact]
    public void AdminIndexLinksToEachJob()
    {
        var page = admin.Get("Admin/Index");
        foreach (var action in new[] { "Approval", "AddQuiz", "AddQuestion", "ViewQuiz", "ViewResult", "ShowAdminSetting" })
            Assert.Contains($"href=\"/Admin/{action}\"", page);
    }

    [Fact]
    public void AddQuizShowsTheModelsMessages()
    {
        // All three fields break a rule at once: a mark of 6 is over the 1 to 5 range, a pass
        // percent of 81 is over 80, and the upload date falls one day after the expiry. The single
        // response must name all three.
        var page = admin.Post("Admin/AddQuiz", "tittle", "Bad", "instructor", "I", "uploadby", "admin",
            "singlemark", "6", "passingpercent", "81", "uploaddate", "2026-05-02", "expirydate", "2026-05-01");
        Assert.Contains("Marks value should be Range [1 to 5]", page);
        Assert.Contains("Invalid Percentage: Range should be [0 to 80]", page);
        Assert.Contains("Upload Date can not be greater than expiry date", page);
    }

    [Fact]
    public void QuestionsAreAddedFromPrepareQuizAndAddQuestion()
    {
        // Two questions come from NewQuiz's own posting path and a third from the AddQuestion
        // form, so the count goes from 2 to 3.
        var quizId = Site.NewQuiz(admin, "Prep", "Ina", 2);
        Assert.Contains("Questions: 2", admin.Get("Admin/ShowQuiz?QuizId=" + quizId));
        Assert.Contains($"<option value=\"{quizId}\">Prep</option>", admin.Get("Admin/AddQuestion"));
        var page = admin.Post("Admin/AddQuestion", "quizid", quizId.ToString(), "question1", "Third",
            "opt1", "a", "opt2", "b", "opt3", "c", "opt4", "d", "ans", "1");
        // The response to the save is the add-question page again.
        Assert.Contains("<h1>Add a question</h1>", page);
        Assert.Contains("Questions: 3", admin.Get("Admin/ShowQuiz?QuizId=" + quizId));
    }

    [Fact]
    public void ViewQuizSearchesAloneCombinedAndNone()
    {
        // The three quizzes are built so that each filter alone matches two and each pair of
        // filters matches one. Instructor Finder holds FindA and the first FindB, title FindB
        // holds both FindB quizzes, and expiry 2091-03-04 holds FindA and the second FindB.
        Site.NewQuiz(admin, "FindA", "Finder", 0, expiry: "2091-03-04");
        Site.NewQuiz(admin, "FindB", "Finder", 0, expiry: "2092-03-04");
        Site.NewQuiz(admin, "FindB", "Other", 0, expiry: "2091-03-04");
        string Find(string ins, string title, string date) =>
            admin.Get($"Admin/ViewQuiz?searchins={ins}&searchtittle={title}&searchExpiryDate={date}");
        // Each matching quiz gives exactly one "<tr>" here, so the count is the number of hits.
        Assert.Equal(2, Count(Find("Finder", "", ""), "<tr>"));
        Assert.Equal(2, Count(Find("", "FindB", ""), "<tr>"));
        Assert.Equal(2, Count(Find("", "", "2091-03-04"), "<tr>"));
        // Filters combine with AND: Finder plus FindB leaves only the quiz that has both.
        Assert.Equal(1, Count(Find("Finder", "FindB", ""), "<tr>"));
        Assert.Equal(1, Count(Find("", "FindB", "2091-03-04"), "<tr>"));
        Assert.Equal(1, Count(Find("Finder", "", "2092-03-04"), "<tr>"));
        Assert.Equal(1, Count(Find("Other", "FindB", "2091-03-04"), "<tr>"));
        // With no filter, every quiz in the shared database is listed, at least these three, so
        // only a lower bound can be checked.
        var all = Find("", "", "");
        Assert.True(Count(all, "<tr>") >= 3);
        Assert.Contains("ShowQuiz?QuizId=", all);
        Assert.Contains("EditQuiz?QuizId=", all);
        Assert.Contains("DeleteQuiz?QuizId=", all);
        Assert.Contains("ViewQuestions?quizId=", all);
    }

    [Fact]
    public void EditQuizValidatesAndExtendsTheExpiry()
    {
        // Upload 2030-01-01 and expiry 2030-01-11 are ten days apart, and the extensions below are
        // measured against that gap.
        var quizId = Site.NewQuiz(admin, "Edit", "Ed", 0, "2030-01-01", "2030-01-11").ToString();
        var form = admin.Get("Admin/EditQuiz?QuizId=" + quizId);
        Assert.Contains("value=\"2030-01-11\"", form);
        string Save(string days, string percent) => admin.Post("Admin/PartialQuizEdit", "quizid", quizId, "uploaddate", "2030-01-01",
            "expirydate", "2030-01-11", "tittle", "Edited", "instructor", "Ed", "passingpercent", percent, "singlemark", "3", "daysExtended", days);
        // Minus 10 days would move the expiry to 2030-01-01, the upload day itself, and is
        // refused, so the expiry must stay strictly after the upload.
        Assert.Contains("ExpiryDate can not be less then Upload Date", Save("-10", "50"));
        // 91 is one past the allowed range for the extension.
        Assert.Contains("Max Value should be Range [-90 to 90]", Save("91", "50"));
        // Minus 9 moves the expiry to 2030-01-02, the first day allowed. The body is exactly the
        // success text, and the new title and pass percent are saved by the same post.
        Assert.Equal("SuccessFully Updated", Save("-9", "60"));
        var detail = admin.Get("Admin/ShowQuiz?QuizId=" + quizId);
        Assert.Contains("Expiry date: 2030-01-02", detail);
        Assert.Contains("<h1>Edited</h1>", detail);
        Assert.Contains("Pass percent: 60", detail);
    }

    [Fact]
    public void DeleteQuizTakesItsQuestions()
    {
        var quizId = Site.NewQuiz(admin, "Gone", "G", 2).ToString();
        // A plain GET of the delete action answers 404; Send is used because Get would fail the
        // test on that status.
        Assert.Equal(HttpStatusCode.NotFound, admin.Send("Admin/DeleteQuiz?QuizId=" + quizId).StatusCode);
        // The delete is posted with the anti-forgery token from the quiz list. It answers "true"
        // when a quiz was removed and "false" the second time, when none is left.
        Assert.Equal("true", Site.PostWithToken(admin, "Admin/DeleteQuiz?QuizId=" + quizId, "Admin/ViewQuiz"));
        Assert.Equal("false", Site.PostWithToken(admin, "Admin/DeleteQuiz?QuizId=" + quizId, "Admin/ViewQuiz"));
        // The quiz's questions are gone along with it.
        Assert.Equal(0, Count(admin.Post("Admin/ViewQuestions?quizId=" + quizId), "<tr>"));
    }

    [Fact]
    public void QuestionsAreEditedAndDeleted()
    {
        var quizId = Site.NewQuiz(admin, "Ques", "Q", 2).ToString();
        // The question list is fetched by POST, and each question's edit link carries its id.
        var list = admin.Post("Admin/ViewQuestions?quizId=" + quizId);
        var ids = Regex.Matches(list, @"EditQuestion\?QuesId=(\d+)").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(2, ids.Count);
        // NewQuiz gave every question answer 2, so the edit form preselects option 2.
        Assert.Contains("<option selected=\"selected\" value=\"2\">opt-2</option>", admin.Post("Admin/EditQuestion?QuesId=" + ids[0]));
        string Save(string ans) => admin.Post("Admin/PartialQuesEdit", "questionid", ids[0], "question1", "Changed",
            "opt1", "a", "opt2", "b", "opt3", "c", "opt4", "d", "ans", ans);
        // Answer 5 is outside the four options.
        Assert.Contains("Options should be Range [1 to 4]", Save("5"));
        Assert.Equal("SuccessFully Updated", Save("4"));
        Assert.Contains("<option selected=\"selected\" value=\"4\">opt-4</option>", admin.Post("Admin/EditQuestion?QuesId=" + ids[0]));
        // The token comes from the question list, which is reached by POST, hence get: false.
        Assert.Equal("true", Site.PostWithToken(admin, "Admin/DeleteQuestion?QuesId=" + ids[1], "Admin/ViewQuestions?quizId=" + quizId, get: false));
        Assert.Contains("Questions: 1", admin.Get("Admin/ShowQuiz?QuizId=" + quizId));
        Assert.Contains("Changed", admin.Post("Admin/ViewQuestions?quizId=" + quizId));
    }

    [Fact]
    public void ResultsAreListedAndCorrected()
    {
        // NewQuiz gives six questions at two marks each, with a pass percent of 50.
        var quizId = Site.NewQuiz(admin, "Marked", "M", 6);
        var student = Site.NewStudent("admin1");
        // Starting and ending the quiz without answers leaves a result of zero marks for this
        // student.
        student.Post("Student/StartQuiz", "takenQuizId", quizId.ToString());
        student.Post("Student/EndQuiz");
        var results = admin.Get("Admin/ViewResult");
        Assert.Contains("Marked", results);
        // The lazy match takes the first edit link after this student's id cell, which is on the
        // row just created.
        var resultId = Regex.Match(results, @"admin1</td>[\s\S]*?EditResult\?ResId=(\d+)").Groups[1].Value;
        Assert.Contains("name=\"obtained_marks\" type=\"number\" value=\"0\"", admin.Get("Admin/EditResult?ResId=" + resultId));
        // Each save posts a total of 10, and obtained marks must lie between 0 and that total.
        string Save(string marks) => admin.Post("Admin/PartialResultEdit", "resultid", resultId, "totalMarks", "10", "obtained_marks", marks);
        Assert.Contains("Obtained marks can not be greater then Total marks", Save("11"));
        Assert.Contains("Obtained marks can not be negative", Save("-1"));
        // 6 of 10 is 60%, above the quiz's 50, so it passes; the later 4 of 10 gives 40% and
        // fails.
        Assert.Equal("SuccessFully Updated", Save("6"));
        Assert.Matches(@"admin1</td>\s*<td>Marked</td>\s*<td>6 / 10</td>\s*<td>60%</td>\s*<td>Pass</td>", admin.Get("Admin/ViewResult"));
        Assert.Equal("SuccessFully Updated", Save("4"));
        Assert.Matches(@"admin1</td>\s*<td>Marked</td>\s*<td>4 / 10</td>\s*<td>40%</td>\s*<td>Fail</td>", admin.Get("Admin/ViewResult"));
        // Deleting the quiz keeps the result row: its title cell turns empty and the corrected 4 /
        // 10 stays.
        Site.PostWithToken(admin, "Admin/DeleteQuiz?QuizId=" + quizId, "Admin/ViewQuiz");
        Assert.Matches(@"admin1</td>\s*<td></td>\s*<td>4 / 10</td>", admin.Get("Admin/ViewResult"));
    }

    [Fact]
    public void PasswordChecksThenChanges()
    {
        Assert.Contains("action=\"/Admin/PartialViewSetting\"", admin.Get("Admin/ShowAdminSetting"));
        string Save(string current, string next, string retype) =>
            admin.Post("Admin/PartialViewSetting", "currentPsw", current, "newPsw", next, "retypePsw", retype);
        Assert.Contains("InCorrect Current Password.", Save("wrong", "x", "x"));
        // A browser with no session is told to sign in again instead of changing anything.
        Assert.Contains("Please sign in again.", new Browser().Post("Admin/PartialViewSetting", "currentPsw", "admin123", "newPsw", "x", "retypePsw", "x"));
        Assert.Contains("New Password is required", Save("admin123", "", ""));
        Assert.Contains("Password Mismatched", Save("admin123", "x", "y"));
        Assert.Equal("SuccessFully Updated", Save("admin123", "changed", "changed"));
        // The stored value is not the plain new password.
        Assert.NotEqual("changed", Site.Query("select password from User where userid = 'admin'"));
        // Once changed, the old password no longer signs in.
        Assert.Contains("Wrong id or password.", new Browser().SignIn("admin", "admin123"));
        Assert.Contains("<h1>Admin</h1>", new Browser().SignIn("admin", "changed"));
        // The password is set back, since Site.Admin and every other test sign in with admin123.
        Assert.Equal("SuccessFully Updated", Save("changed", "admin123", "admin123"));
    }
}
