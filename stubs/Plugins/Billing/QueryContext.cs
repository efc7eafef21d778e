// Stands in for Jackpot's store product query (Jackpot.Billing.QueryContext): the query goes to the store,
// which is not here, so it fails on the platform request for every product asked.
using System;
using System.Collections.Generic;

namespace Jackpot.Billing
{
    public class QueryContext
    {
        private Action<Action<List<string>>, Action<QueryError>> queryRequest;
        private Action<List<Product>> onSuccess;
        private Action<QueryError> onFailure;

        public QueryContext OnQueryRequest(Action<Action<List<string>>, Action<QueryError>> queryRequest)
        {
            this.queryRequest = queryRequest;
            return this;
        }

        public QueryContext OnSuccess(Action<List<Product>> onSuccess)
        {
            this.onSuccess = onSuccess;
            return this;
        }

        public QueryContext OnFailure(Action<QueryError> onFailure)
        {
            this.onFailure = onFailure;
            return this;
        }

        public void Execute()
        {
            this.queryRequest(
                ids => this.onFailure(new QueryError { IsFailedOnPlatformRequest = true, Message = "no store", FailureProductIdList = new List<string>(ids) }),
                error => this.onFailure(error));
        }
    }
}
