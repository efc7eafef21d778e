// Stands in for CRI ADX2's CriAtomExLatencyEstimator: with no audio device there is no output latency to
// measure, so an estimation ends at once with 0 ms.
public static class CriAtomExLatencyEstimator
{
    public enum Status
    {
        Stop = 0,
        Processing = 1,
        Done = 2,
        Error = 3
    }

    public struct EstimatorInfo
    {
        public Status status;
        public uint estimated_latency;
    }

    private static Status status = Status.Stop;

    public static void InitializeModule()
    {
        status = Status.Done;
    }

    public static void FinalizeModule()
    {
        status = Status.Stop;
    }

    public static EstimatorInfo GetCurrentInfo()
    {
        EstimatorInfo info = new EstimatorInfo();
        info.status = status;
        info.estimated_latency = 0;
        return info;
    }
}
