/*
 * Combines several IAsyncOperation instances into one that is done only when every non-null inner
 * operation is done, with progress as the plain average of their Progress values. Null or empty
 * input counts as already finished, with progress 1.
 */
using System;
using System.Linq;
using Penguin;

public class MixedAsyncOperation : IAsyncOperation
{
    private IAsyncOperation[] operations;

    public MixedAsyncOperation(IAsyncOperation[] operations)
    {
        if (operations == null)
        {
            return;
        }

        this.operations = operations.Where(x => x != null).ToArray();
    }

    #region AsyncOperation

    public bool IsDone
    {
        get
        {
            if (operations == null || operations.Any() == false)
            {
                return true;
            }

            return operations.All(x => x.IsDone);
        }
    }

    public float Progress
    {
        get
        {
            if (operations != null && operations.Any())
            {
                var sum = operations.Sum(x => x.Progress);
                // Example: two inner operations at 0.5 and 1.0 give (0.5 + 1.0) / 2 = 0.75.
                return sum / operations.Length;
            }

            return 1f;
        }
    }

    #endregion
}
