/*
 * Registers a client rule of type sitevalidation carrying the attribute's error message. The
 * server-side IsValid accepts every value, so the server never rejects input through this
 * attribute.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    public class SiteValidation : ValidationAttribute, IClientValidatable
    {
        public SiteValidation()
            : base()
        {
        }

        public override bool IsValid(object value)
        {
            return true;
        }

        IEnumerable<ModelClientValidationRule> IClientValidatable.GetClientValidationRules(ModelMetadata metadata, ControllerContext context) {
            yield return new ModelClientValidationRule()
            {
                ErrorMessage = ErrorMessageString,
                ValidationType = "sitevalidation"   
            };
        }
    }
}
