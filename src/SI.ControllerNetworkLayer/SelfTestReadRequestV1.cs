/*
 * Immutable read request for one card behind a network controller, set once in the constructor;
 * PollingScannerLogic passes a 16-byte length and offset -1.
 */
namespace SI.ControllerNetworkLayer
{
    public class SelfTestReadRequestV1
    {
        public SelfTestReadRequestV1(int outputId, int scanBoardIndex, uint tagAddr, int length, int offset)
        {
            OutputId = outputId;
            ScanBoardIndex = scanBoardIndex;
            TagAddr = tagAddr;
            Length = length;
            Offset = offset;
        }

        public int OutputId { get; }

        public int ScanBoardIndex { get; }

        public uint TagAddr { get; }

        public int Length { get; }

        public int Offset { get; }
    }
}
