/*
 * Entity for one multiple-choice question: the question text, four option strings, the correct
 * answer in ans, and the quiz it belongs to.
 */
namespace TestSystem.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using TestSystem.ViewModels;

    public class Question
    {
        public int questionid { get; set; }
        public string question1 { get; set; }
        public string opt1 { get; set; }
        public string opt2 { get; set; }
        public string opt3 { get; set; }
        public string opt4 { get; set; }
        [Range(1, 4, ErrorMessage = "Options should be Range [1 to 4]")]
        public string ans { get; set; }
        /// <summary>
        /// A null value ties the question to no quiz; QuizQuestion selects questions by this id.
        /// </summary>
        public Nullable<int> quizid { get; set; }
        public List<AnsOption> optionTypes { get; set; }
        public List<QuizOption> quizOptions { get; set; }
    }
}
