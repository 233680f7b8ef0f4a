namespace nspDisplay
{
    /// <summary>
    /// 処理結果. eSuccess is first, so a default result is not a failure.
    /// </summary>
    public enum enmResultCode
    {
        eSuccess,
        eFailed,
    }
}
