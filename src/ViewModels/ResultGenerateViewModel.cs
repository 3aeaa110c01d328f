/*
 * Score summary that EndQuiz builds and shows: counts of attempted, blank, correct and wrong
 * slots, marks per question, the percentage, and Result set to "Pass", "Fail" or "taken".
 */
using System.Web;

namespace TestSystem.ViewModels
{
    public class ResultGenerateViewModel
    {
        public int Attempted { get; set; }
        public int TotalQuestions { get; set; }
        public int MarksPerQuestion { get; set; }
        public int Blanks { get; set; }
        public int Correct { get; set; }
        public int Wrong { get; set; }
        public string Instructor { get; set; }
        public string Tittle { get; set; }
        public double Percentage { get; set; }
        public string Result { get; set; }
        public double PassPercentage { get; set; }
    }
}
