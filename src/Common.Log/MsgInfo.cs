/*
 * One log entry: caption, content and severity, formatted by LogHelper.WriteLog.
 */
namespace Common.Log
{
    public class MsgInfo
    {
        public string Caption { get; set; }

        public string Content { get; set; }

        public ErrLevel ErrLevel { get; set; }
    }
}
