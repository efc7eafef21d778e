// Stands in for Tencent Bugly's BuglyAgent (crash reporting): no report is sent; the settings are kept.
public static class BuglyAgent
{
    private static bool debugMode;
    private static bool exceptionHandlerEnabled;

    public static void ConfigDebugMode(bool enable)
    {
        debugMode = enable;
    }

    public static void EnableExceptionHandler()
    {
        exceptionHandlerEnabled = true;
    }
}
