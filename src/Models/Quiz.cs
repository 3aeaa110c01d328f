/*
 * Entity for a quiz and its scoring rules. Validation limits the per-question mark to 1–5, the
 * pass percentage to 0–80 and the day extension to -90–90, plus custom checks. EndQuiz reads
 * singlemark and passingpercent, and TakeQuiz filters on totalquestion and expirydate.
 */
namespace TestSystem.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TestSystem.Models;
    using TestSystem.Common;

    public class Quiz
    {
        public int quizid { get; set; }
        [Range(1, 5, ErrorMessage = "Marks value should be Range [1 to 5]")]
        public Nullable<int> singlemark { get; set; }
        public Nullable<int> totalmarks { get; set; }
        public Nullable<int> totalquestion { get; set; }
        [Range(0, 80, ErrorMessage = "Invalid Percentage: Range should be [0 to 80]")]
        public Nullable<int> passingpercent { get; set; }
        public string instructor { get; set; }
        public string uploadby { get; set; }

        [uploadDateValidat]
        public Nullable<System.DateTime> expirydate { get; set; }
        public Nullable<System.DateTime> uploaddate { get; set; }
        public string tittle { get; set; }

        [extendDaysValid]
        [Range(-90, 90, ErrorMessage = "Max Value should be Range [-90 to 90]")]
        public int daysExtended { get; set; }
        public int minDaysExtended { get; set; }
    }
}
