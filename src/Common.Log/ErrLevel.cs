/*
 * Severity of a log entry; DeviceLog uses Error for any result other than Succeed.
 */
namespace Common.Log
{
    public enum ErrLevel
    {
        Info,
        Error
    }
}
