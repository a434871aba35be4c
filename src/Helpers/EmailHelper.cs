namespace LANDETRO.WebMonitor.UI.Helpers
{
   using System;
   using System.Net.Mail;

   /// <summary>
   /// Helper class to check email validation.
   /// </summary>
   public static class EmailHelper
   {
      /// <summary>
      /// Checks if email is valid.
      /// </summary>
      /// <param name="inputEmail">Email to check.</param>
      /// <returns>True if valid.</returns>
      public static bool ValidateEmail(string inputEmail)
      {
         if (string.IsNullOrEmpty(inputEmail))
         {
            return false;
         }

         try
         {
            // MailAddress accepts display-name forms such as a name followed by an address in
            // angle brackets, so those also count as valid.
            var email = new MailAddress(inputEmail);

            return true;
         }
         catch (FormatException)
         {
            return false;
         }
      }
   }
}
