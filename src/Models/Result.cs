/*
 * Stored outcome of one student's quiz, written by EndQuiz with obtained and total marks, a
 * whole-number percentage, and "Pass" or "Fail" in result1.
 */
namespace TestSystem.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TestSystem.Common;

    public class Result
    {
        public int resultid { get; set; }
        public string std_userid { get; set; }
        [obtainMarksvalid]
        public Nullable<int> obtained_marks { get; set; }
        public Nullable<int> percentage { get; set; }
        public string result1 { get; set; }
        public Nullable<int> quizid { get; set; }
        public Nullable<int> totalMarks { get; set; }
        public string tittle { get; set; }
    }
}
