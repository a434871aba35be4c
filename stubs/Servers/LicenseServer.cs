// Stand-in for the vendor's licence server, which can't be had here. It accepts no key: every
// activation is refused and no key is ever made, so the product stays in the unlicensed
// evaluation state of a fresh install.
namespace Stubs.Servers
{
    public static class LicenseServer
    {
        /// <summary>Status of the licence on this machine: a fresh install's evaluation.</summary>
        public const string Status = "Evaluation";

        /// <summary>Days left of the evaluation period of a fresh install.</summary>
        public const int EvaluationDaysRemaining = 30;

        /// <summary>The installed edition is the standalone proxy.</summary>
        public const bool IsStandaloneEdition = true;

        /// <summary>Asks the server to activate a key: always refused.</summary>
        public static bool Activate(string licenseKey)
        {
            return false;
        }
    }
}
