// Stand-in for the scan boards (receiving cards) on the direct serial link, which are not here:
// it keeps each board's memory in this process and opens no port. Board index 0xFFFF is the broadcast index.
using Stubs;

namespace Nova.SILayer.HardwareWrapper.HWConfigAccessor
{
    public class FourthGenerationScanBoardAccessor
    {
        private const ushort BroadcastIndex = 0xFFFF;
        private readonly CardMemory boards = new CardMemory();

        public bool SendDataWithDevice(byte[] data, uint tagAddr, ushort scanBoardIndex, int timeout, string portName, byte deviceType, bool waitReply)
        {
            return SendDataWithOffsetAndDevice(data, tagAddr, scanBoardIndex, 1024, timeout, portName, deviceType, 0) == data.Length;
        }

        public bool SendDataWithDeviceEx(byte[] data, uint tagAddr, ushort scanBoardIndex, int timeout, string portName, byte deviceType)
        {
            return SendDataWithDevice(data, tagAddr, scanBoardIndex, timeout, portName, deviceType, true);
        }

        public int SendDataWithOffsetAndDevice(byte[] data, uint tagAddr, ushort scanBoardIndex, int packageSize, int timeout, string portName, byte deviceType, int offset)
        {
            boards.Write(scanBoardIndex == BroadcastIndex ? null : scanBoardIndex.ToString(), tagAddr, offset, data);
            return data.Length;
        }

        public int SendDataWithOffsetAndDeviceEx(byte[] data, uint tagAddr, ushort scanBoardIndex, int packageSize, int timeout, string portName, byte deviceType, int offset)
        {
            return SendDataWithOffsetAndDevice(data, tagAddr, scanBoardIndex, packageSize, timeout, portName, deviceType, offset);
        }

        public byte[] ReadDataWithDevice(uint tagAddr, ushort length, ushort scanBoardIndex, string portName, byte deviceType, int timeout)
        {
            return ReadDataWithOffsetAndDevice(tagAddr, length, 0, scanBoardIndex, portName, deviceType, timeout);
        }

        public byte[] ReadDataWithOffsetAndDevice(uint tagAddr, ushort length, int offset, ushort scanBoardIndex, string portName, byte deviceType, int timeout)
        {
            return boards.Read(scanBoardIndex.ToString(), tagAddr, offset, length);
        }
    }
}
