/*
 * Checks an expiry date against the uploaddate of the object being validated, read by reflection,
 * and fails only when the expiry is strictly earlier.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TestSystem.Common
{
    //for upload date validation

    public class uploadDateValidat : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext context)
        {
            //get the Quiz object that is being validated

            object instanceQuiz = context.ObjectInstance;
            Type typeQuiz = instanceQuiz.GetType();

            Object uploadPropertyValue = typeQuiz.GetProperty("uploaddate").GetValue(instanceQuiz, null);
            DateTime uploadDate = (DateTime)uploadPropertyValue;

            DateTime expiryDate = (DateTime)value;

            // Strict comparison, so an expiry equal to the upload date and time passes while one a
            // day earlier fails.
            if (expiryDate < uploadDate)
            {
                return new ValidationResult(" Upload Date can not be greater than expiry date");
            }
            return null;
        }
    }
}
