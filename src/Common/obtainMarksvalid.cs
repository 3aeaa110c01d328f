/*
 * Checks obtained marks against the object being validated: it reads that object's totalMarks
 * property by reflection and fails when the marks exceed that total or fall below zero, otherwise
 * returning null for success.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TestSystem.Common
{
    //for obtained marks validation

    public class obtainMarksvalid : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext context)
        {
            //get the Result object that is being validated

            object instanceResult = context.ObjectInstance;
            Type typeResult = instanceResult.GetType();

            Object totalPropertyValue = typeResult.GetProperty("totalMarks").GetValue(instanceResult, null);
            int totalMarks = (int)totalPropertyValue;

            int obtainedMarks = (int)value;

            // The upper bound is tested first; with totalMarks 10, a value of 12 fails here, -1
            // fails below, and 0 to 10 passes.
            if (obtainedMarks > totalMarks)
            {
                return new ValidationResult("Obtained marks can not be greater then Total marks");
            }
            if (obtainedMarks < 0)
            {
                return new ValidationResult("Obtained marks can not be negative");
            }
            return null;
        }
    }
}
