/*
 * Declares a client rule of type timegreaterthantime that passes the other time property's name as
 * the othertimename parameter, together with the unformatted error message. The server-side
 * IsValid accepts every value. FormatErrorMessage fills placeholder {0} with the validated field's
 * name and {1} with the other property's name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    public class TimeGreaterThanTime : ValidationAttribute, IClientValidatable
    {
        private string otherTimeName;        
        private string message = string.Empty;

        public TimeGreaterThanTime(string otherTimeName, String errorMessage)
            : base(errorMessage)
        {
            this.otherTimeName = otherTimeName;            
        }

        public override bool IsValid(object value)
        {
            return true;
        }

        public override string FormatErrorMessage(string name)
        {
            // Example: with the message "{0} must be after {1}", the name "End" and otherTimeName
            // "Start", this returns "End must be after Start".
            return string.Format(ErrorMessageString, name, otherTimeName);
        }

        IEnumerable<ModelClientValidationRule> IClientValidatable.GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            yield return new ModelClientValidationRule()
            {
                ErrorMessage = ErrorMessageString,
                ValidationType = "timegreaterthantime",   
                ValidationParameters = 
                {                                                     
                    {"othertimename", otherTimeName}                                                         
                }
            };
        }
    }
}
