//for expiry date before upload date

using System;
using System.ComponentModel.DataAnnotations;
using System.Web;


namespace TestSystem.Common
{
    //for quiz expiry date validation

    public class extendDaysValid : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext context)
        {
            //first get the Quiz object that is being validated.

            object instanceQuiz = context.ObjectInstance;

            //get the class

            Type typeQuiz = instanceQuiz.GetType();

            // The validated object must have properties named exactly expirydate and uploaddate; a
            // null value in either makes the DateTime cast throw.
            Object expirtPropertyValue = typeQuiz.GetProperty("expirydate").GetValue(instanceQuiz, null);
            DateTime expiryDate = (DateTime)expirtPropertyValue;
            Object uploadPropertyValue = typeQuiz.GetProperty("uploaddate").GetValue(instanceQuiz, null);
            DateTime uploadDate = (DateTime)uploadPropertyValue;

            // Only a negative extension can fail: expiry on the 10th, upload on the 5th and -5
            // days gives the 5th, which fails because equal dates are rejected.
            int numdaysextended = (int)value;

            //validation cases

            if (numdaysextended < 0)
            {
                //days extended is negative
                if ((expiryDate.AddDays(numdaysextended)) <= uploadDate)
                {
                    return new ValidationResult("ExpiryDate can not be less then Upload Date");
                }
                return null;
            }
            else
            {
                return null;
            }


        }


    }
}
