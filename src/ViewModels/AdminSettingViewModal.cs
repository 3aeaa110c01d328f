/*
 * Password-change form: the current and new passwords are required, and retypePsw must equal
 * newPsw, which PartialViewSetting relies on before hashing retypePsw.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace TestSystem.ViewModels
{
    public class AdminSettingViewModal
    {
        [Required(ErrorMessage="Current Password is required")]
        public string currentPsw { get; set; }
        [Required(ErrorMessage = "New Password is required")]
        public string newPsw { get; set; }
        [System.Web.Mvc.Compare("newPsw",ErrorMessage="Password Mismatched")]
        public string retypePsw { get; set; }
    }
}
