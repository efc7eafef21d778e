// Stands in for Jackpot billing's reading of the game server's answer to a purchase: result_code 0 is success.
using System.Collections.Generic;

namespace Jackpot.Billing
{
    public class PurchasedResponse
    {
        public PurchasedResponse(Dictionary<string, object> result)
        {
            object code;
            object message;
            this.ResultCode = result.TryGetValue("result_code", out code) ? System.Convert.ToInt32(code) : 0;
            this.Message = result.TryGetValue("message", out message) ? message as string : null;
        }

        public int ResultCode { get; private set; }

        public string Message { get; private set; }

        public bool IsProcessedFailure()
        {
            return this.ResultCode != 0;
        }
    }
}
