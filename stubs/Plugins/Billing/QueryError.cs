// Stands in for Jackpot billing's product query failure.
using System.Collections.Generic;

namespace Jackpot.Billing
{
    public class QueryError
    {
        public bool IsFailedOnQueryRequest { get; set; }
        public bool IsMaintenanceAppServer { get; set; }
        public bool IsStillPurchasing { get; set; }
        public bool IsFailedOnPlatformRequest { get; set; }
        public bool IsInvalidOperation { get; set; }
        public string Message { get; set; }
        public List<string> FailureProductIdList { get; set; }

        public override string ToString()
        {
            return string.Format("QueryError({0}: {1})", string.Join(",", this.FailureProductIdList ?? new List<string>()), this.Message);
        }
    }
}
