/*
 * Holds the fields of both the sign-in and sign-up forms; the only validation is that
 * signupretypepsw must match signuppsw.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace TestSystem.ViewModels
{
    public class loginModel
    {
        public string loginid { get; set; }
        public string loginpassword { get; set; }
        public string fullname { get; set; }
        public string signuppsw { get; set; }
        public string signupid { get; set; }
        [System.Web.Mvc.Compare("signuppsw", ErrorMessage = "Password Mismatched")]
        public string signupretypepsw { get; set; }
    }
}
