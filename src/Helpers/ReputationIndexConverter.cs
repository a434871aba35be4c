/*
 * Converts reputation ranges between the view model's scale and the policy's scale. The view model
 * uses quarter steps of 0, 25, 50, 75 and 100. The policy's bands run the opposite way: view 0-25
 * matches policy 81-100, 25-50 matches 61-80, 50-75 matches 21-60, and 75-100 matches 0-20. Each
 * method looks up the start and end pair and returns the range that covers the same bands. Pairs
 * that are not listed pass through with their numbers unchanged. The two methods invert each other
 * for the listed pairs, except that view 0-0 becomes policy 0-100 and comes back as view 0-100.
 */
using LANDETRO.WebMonitor.UI.Areas.Manage.Models;
using LANDETRO.WebMonitor.UI.Services.Models;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    static class ReputationIndexConverter
    {
        /// <summary>
        /// A view range that spans several bands maps to the union of their policy bands. For
        /// example, view 25-75 covers policy 61-80 and 21-60, which gives 21-80.
        /// </summary>
        public static ReputationIndexRange ConvertViewModelReputationIndexRange(this RepIndexRange policyViewModelRepIndexRange)
        {
            var repStartRange = policyViewModelRepIndexRange.Start;
            var repEndRange = policyViewModelRepIndexRange.End;

            if (repStartRange == 0)
            {
                if (repEndRange == 25)
                {
                    repStartRange = 81;
                    repEndRange = 100;
                }
                else if (repEndRange == 50)
                {
                    repStartRange = 61;
                    repEndRange = 100;
                }
                else if (repEndRange == 75)
                {
                    repStartRange = 21;
                    repEndRange = 100;
                }
                else if (repEndRange == 0 || repEndRange == 100)
                {
                    // An empty view range of 0-0 is treated like the full range, so both give
                    // policy 0-100.
                    repStartRange = 0;
                    repEndRange = 100;
                }
            }
            else if (repStartRange == 25)
            {
                if (repEndRange == 50)
                {
                    repStartRange = 61;
                    repEndRange = 80;
                }
                else if (repEndRange == 75)
                {
                    repStartRange = 21;
                    repEndRange = 80;
                }
                else if (repEndRange == 100)
                {
                    repStartRange = 0;
                    repEndRange = 80;
                }
            }
            else if (repStartRange == 50)
            {
                if (repEndRange == 75)
                {
                    repStartRange = 21;
                    repEndRange = 60;
                }
                else if (repEndRange == 100)
                {
                    repStartRange = 0;
                    repEndRange = 60;
                }
            }
            else if (repStartRange == 75)
            {
                // Only the full last band, 75-100, is mapped; other pairs that start at 75 are
                // returned unchanged.
                if (repEndRange == 100)
                {
                    repStartRange = 0;
                    repEndRange = 20;
                }
            }

            // A new object of the policy type is returned; the input is only read.
            return new ReputationIndexRange() { Start = repStartRange, End = repEndRange };
        }

        /// <summary>
        /// This is the inverse lookup. Policy starts of 0, 21, 61 and 81 and ends of 20, 60, 80 and
        /// 100 map back to quarter steps. For example, policy 0-60 covers the last two view bands
        /// and gives 50-100.
        /// </summary>
        public static RepIndexRange ConvertPolicyReputationIndexRange(this ReputationIndexRange policyReputation)
        {
            var repStartRange = policyReputation.Start;
            var repEndRange = policyReputation.End;

            if (repStartRange == 0)
            {
                if (repEndRange == 20)
                {
                    repStartRange = 75;
                    repEndRange = 100;
                }
                else if (repEndRange == 60)
                {
                    repStartRange = 50;
                    repEndRange = 100;
                }
                else if (repEndRange == 80)
                {
                    repStartRange = 25;
                    repEndRange = 100;
                }
                else if (repEndRange == 0 || repEndRange == 100)
                {
                    // Policy 0-0 and policy 0-100 both come back as the full view range.
                    repStartRange = 0;
                    repEndRange = 100;
                }
            }
            else if (repStartRange == 21)
            {
                if (repEndRange == 60)
                {
                    repStartRange = 50;
                    repEndRange = 75;
                }
                else if (repEndRange == 80)
                {
                    repStartRange = 25;
                    repEndRange = 75;
                }
                else if (repEndRange == 100)
                {
                    repStartRange = 0;
                    repEndRange = 75;
                }
            }
            else if (repStartRange == 61)
            {
                if (repEndRange == 80)
                {
                    repStartRange = 25;
                    repEndRange = 50;
                }
                else if (repEndRange == 100)
                {
                    repStartRange = 0;
                    repEndRange = 50;
                }
            }
            else if (repStartRange == 81)
            {
                if (repEndRange == 100)
                {
                    repStartRange = 0;
                    repEndRange = 25;
                }
            }

            // Pairs outside the listed ones, such as policy 10-30, are returned as they came in.
            return new RepIndexRange() { Start = repStartRange, End = repEndRange };
        }
    }
}
