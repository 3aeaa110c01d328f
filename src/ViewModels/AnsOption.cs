/*
 * Pairs an answer text with an option number; items of Question.optionTypes.
 */
using System.Web;

namespace TestSystem.ViewModels
{
    public class AnsOption
    {
        public string ans { get; set; }
        public int option { get; set; }
    }
}
