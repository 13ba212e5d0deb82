namespace JSONConnector
{
    /// <summary>
    /// Status codes that MangoRequest hands back through its out parameters. VERSION_NOT_CHANGED
    /// stands where a file version number goes, so it is -1 like "no version found".
    /// </summary>
    public enum PsStatus
    {
        SUCCESS = 0,
        ERROR = 1,
        VERSION_NOT_CHANGED = -1
    }
}
