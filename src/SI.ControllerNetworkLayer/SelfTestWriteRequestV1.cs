/*
 * Immutable write request for cards behind a network controller: the read request's fields plus a
 * payload and a broadcast flag. Data keeps the array handed in, so changing that array later
 * changes the request.
 */
namespace SI.ControllerNetworkLayer
{
    public class SelfTestWriteRequestV1
    {
        public SelfTestWriteRequestV1(int outputId, int scanBoardIndex, uint tagAddr, byte[] data, int offset, bool isBroadcast)
        {
            OutputId = outputId;
            ScanBoardIndex = scanBoardIndex;
            TagAddr = tagAddr;
            Data = data;
            Offset = offset;
            IsBroadcast = isBroadcast;
        }

        public int OutputId { get; }

        public int ScanBoardIndex { get; }

        public uint TagAddr { get; }

        public byte[] Data { get; }

        public int Offset { get; }

        public bool IsBroadcast { get; }
    }
}
