/*
 * Pairs a quiz id with its title; items of Question.quizOptions.
 */
using System.Web;

namespace TestSystem.ViewModels
{
    public class QuizOption
    {
        public int quizId { get; set; }
        public string tittle { get; set; }
    }
}
