/*
 * Fields of the older request format. The tests convert one with ChangeToV4Pkg and expect its
 * SleepTime, Timeout and AfterTimeout in the V4 block header.
 */
namespace Nova.DMLayer.Common.Data
{
    /// <summary>
    /// 旧格式数据包，可转换为PackageRequestV4
    /// </summary>
    public class PackageRequest
    {
        public byte[] DataFour { get; set; }

        public uint TagAddr { get; set; }

        public int Offset { get; set; }

        public int Type { get; set; }

        public int Timeout { get; set; }

        public int AfterTimeout { get; set; }

        public int SleepTime { get; set; }

        public int PortIndex { get; set; }

        public int ScanBoardIndex { get; set; }

        public int Length { get; set; }
    }
}
