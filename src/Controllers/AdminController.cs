/*
 * Serves the administrator pages for approving users, managing quizzes, questions and results, and
 * changing the signed-in admin's password, all through one TestsystemEntities context created per
 * controller instance and disposed with it. Each action carries NoDirectAccess, so a request
 * without a same-host referrer is sent to Home/Index. A quiz's totalquestion and totalmarks are
 * kept by hand: a new quiz starts at zero, and each question added or deleted changes the count by
 * one and recomputes totalmarks as singlemark times totalquestion. Quiz creation stores the new id
 * in Session["prepareQuizId"] before redirecting to PrepareQuiz, and AddQuizQuestion refreshes it
 * for each question. Show and edit actions return partial views, and the matching posts answer a
 * plain success string when the model is valid or the same partial with its errors otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using TestSystem.Models;
using TestSystem.ViewModels;
using TestSystem.Common;

namespace TestSystem.Controllers
{
    public class AdminController : Controller
    {
        // GET: /Admin/
		
		TestsystemEntities db = new TestsystemEntities(); 
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult Index()
        {
            return View();
        }

        [NoDirectAccess]      //filter attribute custom made
        public ActionResult Approval()
        {
            // Lists the users whose approval flag is still false, the ones RequestHandler can
            // approve.
            return View(db.Users.Where(x => x.approval == false).ToList());
        }
		
		//for Adding quiz
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult AddQuiz()
        {
            return View();
        }
		
		 [HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult AddQuiz(Quiz quiz)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // A new quiz has no questions yet, so totalquestion is 0 and totalmarks
                    // becomes singlemark times 0, which is 0; adding questions raises both later.
                    quiz.totalquestion = 0;
                    quiz.totalmarks = quiz.singlemark * quiz.totalquestion;
                    db.Quizs.Add(quiz);
                    db.SaveChanges();
                    Session["prepareQuizId"] = quiz.quizid; //for redirect from addQuiz to prepareQuiz

					return RedirectToAction("PrepareQuiz");
                }
                // Invalid input redisplays the form with the posted quiz and its validation
                // errors.
                return View(quiz);
            }
            catch(Exception ex1)
            {
                throw ex1;
            }
            
            
        }
		
		
		 //action result to handle requests

        [HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult RequestHandler(FormCollection formcollection)
        {
            string ids = formcollection["userids"];
            // The selected user ids arrive as one comma-separated string; when the field is
            // missing the array is empty and nothing is approved.
            string[] idStringArray = ids == null ? new string[0] : ids.Split(',');
            foreach (var item in idStringArray)
            {
                var record = db.Users.Find(item);
                // Ids with no matching user are skipped, and each user found is approved and saved
                // one at a time.
                if (record == null) continue;
                record.approval = true;
                db.SaveChanges();
            }
            return RedirectToAction("Approval");
        }
        
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult SaveQuiz(Quiz quiz)
        {
            try
            {
                // Same setup as AddQuiz but with no ModelState check, so the quiz is stored as
                // bound from the request.
                quiz.totalquestion = 0;
                quiz.totalmarks = quiz.singlemark * quiz.totalquestion;
                db.Quizs.Add(quiz);
                db.SaveChanges();
            }
            catch(Exception ex1)
            {
                throw ex1;
            }
            Session["prepareQuizId"] = quiz.quizid; //for redirect from addQuiz to prepareQuiz

            return RedirectToAction("PrepareQuiz");
        }
		
		
		   //To add question actionresult

        [NoDirectAccess]      //filter attribute custom made
        public ActionResult AddQuizQuestion(Question ques)
        {
            
            try
            {
                //set the answer
                ques.ans = Request["ans"];
                //pass the current quiz id

                //increment the number of question of that quiz

                Session["prepareQuizId"] = ques.quizid;
                db.Questions.Add(ques);
                db.SaveChanges();


                // The question is saved first, then its quiz is loaded and its count raised; with
                // singlemark 2 and 3 questions already, totalquestion becomes 4 and totalmarks 8.
                Quiz q = db.Quizs.Find(ques.quizid);
                q.totalquestion = q.totalquestion + 1;
                q.totalmarks = q.singlemark * q.totalquestion;
                db.SaveChanges();
            }
            catch(Exception ex1)
            {
                throw ex1;
            }
            
            return RedirectToAction("PrepareQuiz");
        }
		
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult PrepareQuiz()
        {
                return View();            
        }
		
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult ViewQuiz()
        {
            DateTime DefaultDateTime = DateTime.MinValue;
            //come to this action result after succesfully added Quiz
            //get serach fields

            string searchins = Request["searchins"];
            string serachtittle = Request["searchtittle"];
            // Empty text boxes post empty strings, so both search terms are turned into null and
            // the branches below need to test only for null.
            if (serachtittle != null && serachtittle.Equals(""))
            {
                serachtittle = null;
            }
            if (searchins != null && searchins.Equals(""))
            {
                searchins = null;
            }
            // A missing or empty field becomes null, and Convert.ToDateTime of a null string
            // yields DateTime.MinValue, which the branches treat as no date entered.
            DateTime searchexpiry = Convert.ToDateTime(Request["searchExpiryDate"] == "" ? null : Request["searchExpiryDate"]);//expiry datetime, none when left empty
            //make 4 conditions
            //1-instructor != null && tittle != null && expirydate
            if (searchins != null && serachtittle != null && (DateTime.Compare(searchexpiry, DefaultDateTime) != 0))
            {
                return View(db.Quizs.Where(q => q.instructor.Contains(searchins) && q.tittle.Contains(serachtittle) && q.expirydate == searchexpiry).ToList());
            }
                //2 - instructor != null && tittle != null 
            else if (searchins != null && serachtittle != null)
            {
                return View(db.Quizs.Where(q => q.instructor.Contains(searchins) && q.tittle.Contains(serachtittle)).ToList());
            }
                //3 - serachtittle != null && expirydate != null
            else if (serachtittle != null && (DateTime.Compare(searchexpiry, DefaultDateTime) != 0))
            {
                return View(db.Quizs.Where(q => q.tittle.Contains(serachtittle) && q.expirydate == searchexpiry).ToList());
            }
                //4 - searchins != null && expirydate != null
            else if (searchins != null && (DateTime.Compare(searchexpiry, DefaultDateTime) != 0))
            {
                return View(db.Quizs.Where(q => q.instructor.Contains(searchins) && q.expirydate == searchexpiry).ToList());
            }
            else if (searchins != null)
            {
                return View(db.Quizs.Where(q => q.instructor.Contains(searchins)).ToList());
            }
            else if (serachtittle != null)
            {
                return View(db.Quizs.Where(q => q.tittle.Contains(serachtittle)).ToList());
            }
            else if (DateTime.Compare(searchexpiry, DefaultDateTime) != 0)
            {
                return View(db.Quizs.Where(q => q.expirydate == searchexpiry).ToList());
            }

                //nothing has been entered by user
            else
            {
                // No filter given, so every quiz is listed.
                return View(db.Quizs.ToList());
            }



        }
		
		
		[HttpPost]
        [ValidateAntiForgeryToken]
        [NoDirectAccess]      //filter attribute custom made
        public JsonResult DeleteQuiz(int QuizId)
        {
            bool returnresult = false;
            // once getting record delete quiz
            Quiz QuizRecord = db.Quizs.FirstOrDefault(x => x.quizid == QuizId);
            // An unknown id returns false; otherwise the quiz is removed and saved first, then its
            // questions are looked up and removed one by one.
            if (QuizRecord != null)
            {
                db.Quizs.Remove(QuizRecord);
                db.SaveChanges();

                //delete all questions of that quiz
                List<Question> Ques = db.Questions.Where(x => x.quizid == QuizId).ToList();
                foreach (var item in Ques)
                {
                    db.Questions.Remove(item);
                    db.SaveChanges();
                }
                returnresult = true;
            }


            // The client receives a bare JSON true or false.
            return Json(returnresult, JsonRequestBehavior.AllowGet);
        }
		
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult EditQuiz(int QuizId)
        {
            Quiz Quiz = db.Quizs.SingleOrDefault(x => x.quizid == QuizId);
            Quiz.daysExtended = 0;
            // daysExtended starts at 0 for the form, and minDaysExtended holds the whole days from
            // upload to expiry, truncated; an upload at noon on day 1 and an expiry at 9am on day
            // 11 gives 9.875, so 9.
            Quiz.minDaysExtended = (int)(Quiz.expirydate.Value - Quiz.uploaddate.Value).TotalDays;
            return PartialView("partialQuizEdit", Quiz);

        }
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult ShowQuiz(int QuizId)
        {
            Quiz Quiz = db.Quizs.SingleOrDefault(x => x.quizid == QuizId);

            return PartialView("partialQuizDetail", Quiz);

        }
		
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult ShowAdminSetting()
        {
            return PartialView("partialViewSetting", new AdminSettingViewModal());
        }
		
		
		[HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult ViewQuestions(int quizId)
        {
            // Lists only the questions of the posted quiz id.
            return View(db.Questions.Where(x => x.quizid == quizId).ToList());
        }



        [HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult PartialQuizEdit(Quiz model)
        {
            if (ModelState.IsValid)
            {
                // Only the editable fields are copied onto the stored record; other stored values
                // stay as they are.
                Quiz QuizRecord = db.Quizs.Find(model.quizid);
                QuizRecord.tittle = model.tittle;
                QuizRecord.instructor = model.instructor;
                QuizRecord.passingpercent = model.passingpercent;
                QuizRecord.singlemark = model.singlemark;
                // Recomputed from the stored question count; singlemark 5 with 4 questions gives
                // 20.
                QuizRecord.totalmarks = QuizRecord.singlemark * QuizRecord.totalquestion;
                // Expiry moves from its stored value, not a posted one; daysExtended -3 moves it
                // three days earlier and 0 leaves it unchanged.
                QuizRecord.expirydate = QuizRecord.expirydate.Value.AddDays(model.daysExtended);
                db.SaveChanges();
                return Content("SuccessFully Updated");
            }
            return PartialView("partialQuizEdit", model);
        }
		
		
		[HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult EditQuestion(int QuesId)
        {
            Question Ques = db.Questions.SingleOrDefault(x => x.questionid == QuesId);

            //for combo box to select anser
            Ques.optionTypes = new List<AnsOption> {
                                            new AnsOption{option = 1,ans = "opt-1"},
                                            new AnsOption{option = 2,ans = "opt-2"},
                                            new AnsOption{option = 3,ans = "opt-3"},
                                            new AnsOption{option = 4,ans = "opt-4"}};
            //for combobox to select quiz
            Ques.quizOptions = new List<QuizOption>();
            // Every quiz is offered in the quiz combo box by its id and title.
            List<Quiz> quizList = db.Quizs.ToList();
            foreach (Quiz item in quizList)
            {
                Ques.quizOptions.Add(new QuizOption { quizId = item.quizid, tittle = item.tittle });
            }

            return PartialView("partialQuestionEdit", Ques);

        }
		
		
		[HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult PartialQuesEdit(Question model)
        {
            if (ModelState.IsValid)
            {
                // Only the question text, the four options and the answer are copied; the quiz it
                // belongs to stays as stored.
                Question QuesRecord = db.Questions.Find(model.questionid);
                QuesRecord.question1 = model.question1;
                QuesRecord.opt1 = model.opt1;
                QuesRecord.opt2 = model.opt2;
                QuesRecord.opt3 = model.opt3;
                QuesRecord.opt4 = model.opt4;
                QuesRecord.ans = model.ans;
                db.SaveChanges();
              
                return Content("SuccessFully Updated");
            }
            return PartialView("partialQuestionEdit", model);
        }
		
		
		[HttpPost]
        [ValidateAntiForgeryToken]
        [NoDirectAccess]      //filter attribute custom made
        public JsonResult DeleteQuestion(int QuesId)
        {
            bool returnresult = false;
            // once getting record delete Question
            Question ques = db.Questions.FirstOrDefault(x => x.questionid == QuesId);


            if (ques != null)
            {

                db.Questions.Remove(ques);
                db.SaveChanges();


                // After the question is removed, its quiz count drops by one and totalmarks is
                // recomputed; with singlemark 2 and 5 questions, the quiz ends with 4 questions
                // and 8 marks.
                Quiz q = db.Quizs.Where(x => x.quizid == ques.quizid).FirstOrDefault();
                q.totalquestion = q.totalquestion - 1;
                q.totalmarks = q.singlemark * q.totalquestion;
                db.SaveChanges();
                returnresult = true;
            }

            return Json(returnresult, JsonRequestBehavior.AllowGet);
        }
		
		[NoDirectAccess]      //filter attribute custom made
        public ActionResult ViewResult()
        {
            List<Result> Ret = db.Results.ToList();
            // Each result gets the title of its quiz for display, with one quiz lookup per result.
            foreach (Result r in Ret)
            {
                Quiz q = db.Quizs.Where(m => m.quizid == r.quizid).FirstOrDefault();
                r.tittle = q?.tittle; //the quiz of a result may have been deleted
            }

            return View(Ret);
        }

        [NoDirectAccess]      //filter attribute custom made
        public ActionResult EditResult(int ResId)
        {
            Result res = db.Results.SingleOrDefault(x => x.resultid == ResId);
            Quiz quiz = db.Quizs.Where(m => m.quizid == res.quizid).FirstOrDefault();
            // The quiz title is copied onto the result so the edit partial can show it.
            res.tittle = quiz.tittle;
            return PartialView("partialResultEdit", res);
        }


        [HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult PartialResultEdit(Result model)
        {
            if (ModelState.IsValid)
            {
                Result resultRecord = db.Results.Find(model.resultid);
                resultRecord.obtained_marks = model.obtained_marks;
                // The percentage uses the posted totalMarks and the int cast truncates; 7 of 9
                // gives 77.77, so 77.
                resultRecord.percentage = (int)(((double)resultRecord.obtained_marks.Value / model.totalMarks) * 100);
                Quiz quiz = db.Quizs.Where(m => m.quizid == resultRecord.quizid).FirstOrDefault();
                // A percentage equal to the quiz's passingpercent counts as Pass.
                if (resultRecord.percentage >= quiz.passingpercent)
                {
                    resultRecord.result1 = "Pass";
                }
                else
                {
                    resultRecord.result1 = "Fail";
                }
                db.SaveChanges();
                return Content("SuccessFully Updated");
            }
            return PartialView("partialResultEdit", model);
        }
		
		 //Action Result to add question

        [NoDirectAccess]      //filter attribute custom made
        public ActionResult AddQuestion()
        {
            //add to a list for chosing the quiz

            List<QuizOption> qOptions = new List<QuizOption>();
            List<Quiz> quizList = db.Quizs.ToList();
            foreach (Quiz item in quizList)
            {
                qOptions.Add(new QuizOption { quizId = item.quizid, tittle = item.tittle });
            }

            ViewBag.quizOptions = qOptions; //ViewBag for passing data from model in action to viewPage.
            return View();
        }
		
		
		[HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult AddQuestion(Question ques)
        {
            try
            {
                // The answer is read from the raw request field, replacing whatever the binder set
                // on the question.
                ques.ans = Request["ans"];
                db.Questions.Add(ques);
                db.SaveChanges();

                //increment the number of question of thyat quiz

          
                Quiz q = db.Quizs.Find(ques.quizid);
                // Same count and marks bookkeeping as AddQuizQuestion, but no session value is set
                // and the redirect goes back to the AddQuestion form.
                q.totalquestion = q.totalquestion + 1;
                q.totalmarks = q.singlemark * q.totalquestion;
                db.SaveChanges();
            }
            catch(Exception ex1)
            {
                throw ex1;
            }
            
            return RedirectToAction("AddQuestion");
        }
        [HttpPost]
        [NoDirectAccess]      //filter attribute custom made
        public ActionResult PartialViewSetting(AdminSettingViewModal model)
        {
            //custom validations for password

            string currentUserId = (string)Session["loginid"];

            // With no login id in session, no user is looked up and a model error is added, so the
            // password change below does not run.
            if (currentUserId != null && currentUserId != "")
            {
                User user = db.Users.Find(currentUserId);
                // The typed current password is checked against the stored hash; a mismatch adds
                // an error that keeps ModelState invalid.
                if (!Crypto.VerifyHashedPassword(user.password, model.currentPsw ?? ""))
                {
                    ModelState.AddModelError("incoorectCurrentPsw", "InCorrect Current Password.");
                }
            }
            else
            {
                ModelState.AddModelError("", "Please sign in again.");
            }



            if (ModelState.IsValid)
            {
                User record = db.Users.Find(currentUserId);
                // The new stored hash is built from retypePsw.
                record.password = Crypto.HashPassword(model.retypePsw); //change password
                db.SaveChanges();
                return Content("SuccessFully Updated");
            }
            return PartialView("partialViewSetting", model);
        }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed only when disposing is true, and then the base controller
            // does its own cleanup.
            if (disposing) db.Dispose();
            base.Dispose(disposing);
        }
    }
}
