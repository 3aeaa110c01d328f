/*
 * Takes quizzes as students through the site's pages and checks marks, listing rules and password
 * change, each test with student ids and quizzes of its own. Quizzes come from Site.NewQuiz, so
 * each question is worth 2 marks, the pass mark is 50 percent, and option 2 is always the right
 * answer.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace TestSystem.Tests;

[Collection("site")]
public class StudentTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test signs the admin in afresh.
    /// </summary>
    readonly Browser admin = Site.Admin();

    // Takes the quiz through its pages; answers every question with option 2 (the right one) or leaves all blank.
    static string TakeQuiz(Browser student, int quizId, bool answer)
    {
        Assert.Contains("href=\"/Student/TakeQuiz\"", student.Get("Student/Index"));
        Assert.Contains($"name=\"takenQuizId\" value=\"{quizId}\"", student.Get("Student/TakeQuiz"));
        Assert.Contains("href=\"/Student/QuizQuestion\"", student.Post("Student/StartQuiz", "takenQuizId", quizId.ToString()));
        var questions = student.Get("Student/QuizQuestion");
        // Each served question has a radio group named radioN whose option-2 value reads "2:"
        // followed by the question id; the match collects name and value in turn.
        var answers = Regex.Matches(questions, @"name=""(radio\d)"" value=""(2:\d+)""").SelectMany(m => new[] { m.Groups[1].Value, m.Groups[2].Value }).ToArray();
        // Ten strings are five pairs, so five questions are served, and five distinct values mean
        // no question is served twice.
        Assert.Equal(10, answers.Length);
        Assert.Equal(5, answers.Where((_, i) => i % 2 == 1).Distinct().Count());
        // With answer false nothing is posted, so every question is left blank.
        return student.Post("Student/EndQuiz", answer ? answers : new string[0]);
    }

    [Fact]
    public void AllCorrectPassesOnceAndIsListedForTheAdmin()
    {
        // The quiz has six questions, of which five are served.
        var quizId = Site.NewQuiz(admin, "Run", "Rita", 6);
        var student = Site.NewStudent("std1");
        var result = TakeQuiz(student, quizId, answer: true);
        // Five right out of five gives 100%, and at 2 marks each, 10 / 10 in the admin's list.
        Assert.Contains("Attempted: 5", result);
        Assert.Contains("Correct: 5", result);
        Assert.Contains("Percentage: 100%", result);
        Assert.Contains("Result: Pass", result);
        // Ending again is answered with "taken", and the quiz leaves the student's list.
        Assert.Contains("Result: taken", student.Post("Student/EndQuiz"));
        Assert.DoesNotContain($"value=\"{quizId}\"", student.Get("Student/TakeQuiz"));
        // Exactly one result row exists for this student and quiz.
        Assert.Single(Regex.Matches(admin.Get("Admin/ViewResult"), @"std1</td>\s*<td>Run</td>\s*<td>10 / 10</td>\s*<td>100%</td>\s*<td>Pass</td>"));
    }

    [Fact]
    public void AllBlankFails()
    {
        var result = TakeQuiz(Site.NewStudent("std2"), Site.NewQuiz(admin, "Blank", "Bo", 6), answer: false);
        // Blank answers score nothing, and 0% is below the pass mark of 50.
        Assert.Contains("Blanks: 5", result);
        Assert.Contains("Percentage: 0%", result);
        Assert.Contains("Result: Fail", result);
    }

    // Answers the one question whose right option is 1 in every slot.
    [Fact]
    public void AnswersAreMarkedAgainstTheQuestionsServed()
    {
        var quizId = Site.NewQuiz(admin, "Served", "Sam", 5).ToString();
        // This sixth question's answer is 1, unlike the five from NewQuiz; its id is the last edit
        // link in the list.
        admin.Post("Admin/AddQuestion", "quizid", quizId, "question1", "Odd", "opt1", "a", "opt2", "b", "opt3", "c", "opt4", "d", "ans", "1");
        var odd = Regex.Matches(admin.Post("Admin/ViewQuestions?quizId=" + quizId), @"EditQuestion\?QuesId=(\d+)").Last().Groups[1].Value;
        var student = Site.NewStudent("std5");
        student.Post("Student/StartQuiz", "takenQuizId", quizId);
        student.Get("Student/QuizQuestion");
        var result = student.Post("Student/EndQuiz", Enumerable.Range(1, 5).SelectMany(i => new[] { "radio" + i, "1:" + odd }).ToArray());
        // If all five slots were credited the score would be 100%, so Fail shows the repeated
        // answer isn't counted five times.
        Assert.Contains("Result: Fail", result);
    }

    [Fact]
    public void TakeQuizListsOnlyQuizzesWithMoreThanFiveQuestionsNotExpired()
    {
        // Six questions qualify for the list; five is one short, since more than five are needed,
        // and the third quiz ended on 2020-02-01.
        var listed = Site.NewQuiz(admin, "Listed", "L", 6);
        var five = Site.NewQuiz(admin, "Five", "L", 5);
        var expired = Site.NewQuiz(admin, "Expired", "L", 6, "2020-01-01", "2020-02-01");
        var page = Site.NewStudent("std3").Get("Student/TakeQuiz");
        Assert.Contains($"value=\"{listed}\"", page);
        Assert.DoesNotContain($"value=\"{five}\"", page);
        Assert.DoesNotContain($"value=\"{expired}\"", page);
    }

    [Fact]
    public void PasswordChecksThenChanges()
    {
        // The id std4 is used by no other test, so its password is left changed.
        var student = Site.NewStudent("std4");
        Assert.Contains("action=\"/Student/PartialViewSetting\"", student.Get("Student/ShowStdSetting"));
        string Save(string current, string next, string retype) =>
            student.Post("Student/PartialViewSetting", "currentPsw", current, "newPsw", next, "retypePsw", retype);
        Assert.Contains("InCorrect Current Password.", Save("wrong", "x", "x"));
        // A browser with no session is told to sign in again.
        Assert.Contains("Please sign in again.", new Browser().Post("Student/PartialViewSetting", "currentPsw", "pw", "newPsw", "x", "retypePsw", "x"));
        Assert.Contains("New Password is required", Save("pw", "", ""));
        Assert.Contains("Password Mismatched", Save("pw", "x", "y"));
        Assert.Equal("SuccessFully Updated", Save("pw", "new", "new"));
        // The database keeps something other than the plain new password.
        Assert.NotEqual("new", Site.Query("select password from User where userid = 'std4'"));
        Assert.Contains("<h1>Student</h1>", new Browser().SignIn("std4", "new"));
    }
}
