/*
 * Handles a signed-in student's pages: changing the password, listing the quizzes open to them,
 * serving five random questions, and scoring the answers into a stored result. Session state links
 * the requests: "loginid" names the student, StartQuiz sets "takenQuizId", QuizQuestion stores the
 * served question ids, and EndQuiz reads all three, so the actions run in that order. One Entity
 * Framework context per controller instance serves every query and save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using TestSystem.ViewModels;
using TestSystem.Models;
using TestSystem.Common;

namespace TestSystem.Controllers
{
    public class StudentController : Controller
    {
        TestsystemEntities db = new TestsystemEntities();

        [NoDirectAccess]
        public ActionResult Index()
        {
            return View();
        }

        [NoDirectAccess]
        public ActionResult ShowStdSetting()
        {
            return PartialView("partialViewSetting", new AdminSettingViewModal());
        }

        [NoDirectAccess]
        public ActionResult PartialViewSetting(AdminSettingViewModal model)
        {
            // Without a session login the password can't be checked, so a model error makes the
            // form show again.
            String LoginId = (String)Session["loginid"];
            if (LoginId != null && LoginId != "")
            {
                User user = db.Users.Find(LoginId);
                // A null current password is verified as an empty string against the stored hash.
                if (!Crypto.VerifyHashedPassword(user.password, model.currentPsw ?? ""))
                {
                    ModelState.AddModelError("incoorectCurrentPsw", "InCorrect Current Password.");
                }
            }
            else
            {
                ModelState.AddModelError("", "Please sign in again.");
            }


            // This branch runs only when the required fields, the newPsw/retypePsw match and the
            // password check all passed, so hashing retypePsw stores the new password.
            if (ModelState.IsValid)
            {
                User user = db.Users.Find(LoginId);
                user.password = Crypto.HashPassword(model.retypePsw);
                db.SaveChanges();

                return Content("SuccessFully Updated");
            }
            return PartialView("partialViewSetting", model);
        }




        //Student Access Start Here
        [NoDirectAccess]
        public ActionResult TakeQuiz()
        {
            List<Quiz> take = new List<Quiz>();
            foreach (var obj in db.Quizs.ToList())
            {
                // A quiz is listed only if it has more than five questions, expires today or
                // later, and has no stored result for this student. A null count or date fails
                // these comparisons, so that quiz is skipped.
                if (obj.totalquestion > 5)
                {
                    if (obj.expirydate >=  DateTime.Now.Date)
                    {
                        if (!isAleradyTaken(obj.quizid))
                        {
                            take.Add(obj);
                        }
                    }
                }
            }
            return View(take);
        }

        [NoDirectAccess]
        public bool isAleradyTaken(int quizId)
        {
            // Returns true when any Result row pairs this quiz with the session's student.
            String userId = Session["loginid"].ToString();

            Result row = db.Results.Where(x => x.quizid == quizId && x.std_userid == userId).FirstOrDefault();
            if (row != null)
            {
                return true;
            }
            return false;
        }

        [NoDirectAccess]
        public ActionResult QuizQuestion()
        {
            int takenId = (int)Session["takenQuizId"];
            List<Question> questions = db.Questions.Where(x => x.quizid == takenId).ToList();
            int count = questions.Count();
            List<Question> quizQuestions = new List<Question>();
            Random generator = new Random();
            // Picks five distinct questions: each pick is removed from the list and count shrinks,
            // so Next(count) stays in range. With 8 questions, the picks come from 8, 7, 6, 5,
            // then 4 items. The quiz needs at least five questions.
            for (int i = 0; i < 5; i++)
            {
                int x = generator.Next(count);
                quizQuestions.Add(questions[x]);
                questions.RemoveAt(x);
                count--;

            }
            // The order matters: form slot radio i is graded against element i-1 of this list.
            Session["quizQuestionIds"] = quizQuestions.Select(x => x.questionid).ToList(); //EndQuiz marks these
            return View(quizQuestions);
        }



        [NoDirectAccess]
        [HttpPost]
        public ActionResult StartQuiz(FormCollection collection)
        {
            // The quiz id is stored in session for QuizQuestion and EndQuiz.
            int takenId = Int32.Parse(collection["takenQuizId"]);
            Quiz q = db.Quizs.Find(takenId);
            Session["takenQuizId"] = takenId;
            return View(q);
        }


        [HttpPost]
        [NoDirectAccess]
        public ActionResult EndQuiz(FormCollection collection)
        {
            Quiz q = db.Quizs.Find(Session["takenQuizId"]);

            ResultGenerateViewModel view = new ResultGenerateViewModel();
            view.TotalQuestions = 5;
            view.MarksPerQuestion = (int)q.singlemark;
            view.Instructor = q.instructor;
            view.Tittle = q.tittle;

            view.Attempted = 0; view.Blanks = 0; view.Correct=0; view.Wrong = 0;
            view.PassPercentage = (int)q.passingpercent;

            for (int i = 1; i < 6; i++)
            {
                // A missing or empty slot counts as blank. Otherwise the text before the first ':'
                // is compared with the ans of the question served in that slot.
                if (collection["radio" + i] == null || collection["radio" + i].Equals(""))
                {
                    view.Blanks++;
                }
                else
                {
                    view.Attempted ++;
                    string[] ans = collection["radio" + i].Split(':');
                    var quest = db.Questions.Find(((List<int>)Session["quizQuestionIds"])[i - 1]); //the question served in this slot
                    if (quest.ans.Equals(ans[0]))
                    {
                        view.Correct ++;
                    }
                    else
                    {
                        view.Wrong ++;
                    }
                }
            }
            double TotalMarks = view.TotalQuestions * view.MarksPerQuestion;
            // Example: at 2 marks each, TotalMarks is 10, and 3 correct gives 6 / 10.0 * 100 = 60.
            // A score exactly equal to PassPercentage counts as Pass.
            view.Percentage = ((view.Correct * view.MarksPerQuestion) / TotalMarks) * 100;

            if (view.Percentage < view.PassPercentage)
            {
                view.Result = "Fail";
            }
            else
            {
                view.Result = "Pass";
            }
            Result r = new Result();
            r.resultid = 0;
            r.std_userid= (String)Session["loginid"];
            r.result1 = view.Result;
            r.quizid = (int)Session["takenQuizId"];
            r.percentage = (int)view.Percentage;
            r.obtained_marks = view.Correct * view.MarksPerQuestion;
            r.totalMarks = (int)TotalMarks;
            db.Results.Add(r);

            // The added row is not yet saved, so this database query sees only earlier results. If
            // one exists, nothing is saved and Result becomes "taken".
            if (!(isAleradyTaken((int)r.quizid)))
            {
                db.SaveChanges();
            }
            else
            {
                view.Result = "taken";
            }
            return View(view);
        }

        //Student Access end Here

        protected override void Dispose(bool disposing)
        {
            if (disposing) db.Dispose();
            base.Dispose(disposing);
        }
    }
}
