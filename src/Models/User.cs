/*
 * Account row that is looked up by the session login id; password holds the Crypto hash that
 * PartialViewSetting verifies and replaces.
 */
namespace TestSystem.Models
{
    using System;

    public class User
    {
        public string userid { get; set; }
        public string password { get; set; }
        public string fullname { get; set; }
        public string usertype { get; set; }
        public string email { get; set; }
        public string gender { get; set; }
        public Nullable<bool> approval { get; set; }
    }
}
