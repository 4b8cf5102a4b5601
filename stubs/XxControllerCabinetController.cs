// Stand-in for the network controller's cabinet API, which is not here: it checks the V4 bin that it is handed
// as the cabinet would (file type, checksum, blocks), accepts or refuses it, and dials nothing.
using System;
using System.Collections.Generic;
using FourthGenProtocolLib.Common;
using Nova.SampleFrameWork.Common;

namespace SI.ControllerMode.XxController
{
    public class XxControllerCabinetController : NormalSingleton<XxControllerCabinetController>
    {
        private const ushort FileType = 1002;
        private const int HeadLength = 16;
        private const int BlockHeadLength = 32;

        public bool MxPutCabinetRvCardBinAsync(string ip, List<ulong> rvCardIds, string binBase64, bool waitResult)
        {
            byte[] bin = Convert.FromBase64String(binBase64);
            if (bin.Length < HeadLength || BitConverter.ToUInt16(bin, 0) != FileType
                || BitConverter.ToUInt16(bin, 12) != new BinPackageFourth().CaculateCRC(bin, HeadLength, bin.Length - HeadLength, 0x5555))
            {
                return false;
            }
            int blockCount = BitConverter.ToUInt16(bin, 3);
            int position = HeadLength;
            for (int i = 0; i < blockCount; i++)
            {
                int blockLength = position + BlockHeadLength <= bin.Length ? BitConverter.ToInt32(bin, position) : 0;
                if (blockLength < BlockHeadLength)
                {
                    return false;
                }
                position += blockLength;
            }
            return position == bin.Length;
        }
    }
}
