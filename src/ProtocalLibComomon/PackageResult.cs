/*
 * Outcome codes of send and read calls; Unknown is the zero value, so an unset result reads as
 * Unknown.
 */
namespace ProtocalLibComomon
{
    public enum PackageResult
    {
        Unknown,
        Succeed,
        FailedToSend,
        ParamError,
        ToolNotConnected
    }
}
