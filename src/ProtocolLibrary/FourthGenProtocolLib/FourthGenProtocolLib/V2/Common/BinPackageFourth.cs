/*
 * Builds the binary container that SendBinData uploads. It has a 16-byte file header followed by
 * one record per request, and each record is a 32-byte little-endian header plus that request's
 * DataFour. GetTlvBinPage is the entry point; it calls GetArrayByBlockList, which calls
 * GetOneBlockData for each record and CaculateCRC for the header checksum.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FourthGenProtocolLib.Common
{
    public class BinPackageFourth
    {
        public byte[] GetTlvBinPage(List<PackageRequestV4> tlvBinPackage)
        {
            // Returns null for a null or empty list, because the bool result is dropped.
            byte[] tlvBinArray;
            GetArrayByBlockList(tlvBinPackage, out tlvBinArray);
            return tlvBinArray;
        }

        /// <summary>
        /// 从数据块list中生成Array
        /// </summary>
        public bool GetArrayByBlockList(List<PackageRequestV4> blocks, out byte[] tlvBinArray)
        {
            if (blocks == null || blocks.Count < 1)
            {
                tlvBinArray = null;
                return false;
            }
            ushort FileType = 1002;//固定值，标识文件类型
            using (MemoryStream ms = new MemoryStream())
            {
                // Leaves room for the header. Writing past the start makes MemoryStream zero-fill
                // the gap, so header bytes 5 to 11 stay 0.
                ms.Seek(16, SeekOrigin.Begin);
                for (int i = 0; i < blocks.Count; i++)
                {
                    byte[] blockData = GetOneBlockData(blocks[i]);
                    ms.Write(blockData, 0, blockData.Length);
                }
                // Header bytes 0 to 2 hold 1002 little-endian (0xEA, 0x03, 0), and bytes 3 to 4
                // hold the block count.
                tlvBinArray = ms.ToArray();
                //头部
                tlvBinArray[0] = (byte)FileType;
                tlvBinArray[1] = (byte)(FileType >> 8);
                tlvBinArray[2] = (byte)(FileType >> 16);

                tlvBinArray[3] = (byte)blocks.Count;
                tlvBinArray[4] = (byte)(blocks.Count >> 8);
                //校验
                ushort crc = CaculateCRC(tlvBinArray, 16, tlvBinArray.Length - 16, 0x5555);
                tlvBinArray[12] = (byte)crc;
                tlvBinArray[13] = (byte)(crc >> 8);
                tlvBinArray[14] = 0;
                tlvBinArray[15] = 0;
            }
            return true;
        }

        private byte[] GetOneBlockData(PackageRequestV4 block)
        {
            // The record length includes the 32-byte header. For example, 100 data bytes give len
            // 132, so bs[0] = 0x84 and bs[1..3] = 0.
            int len = block.DataFour.Length + 32;
            int flag = 1;//cx单Type传输模式设置为1
            int dataLen = block.DataFour.Length;
            int waittime = block.SleepTime;
            byte[] bs = new byte[len];
            //块头
            bs[0] = (byte)(len);
            bs[1] = (byte)(len >> 8);
            bs[2] = (byte)(len >> 16);
            bs[3] = (byte)(len >> 24);
            bs[4] = (byte)flag;
            bs[5] = (byte)(flag >> 8);
            bs[6] = (byte)block.TagAddr;
            bs[7] = (byte)(block.TagAddr >> 8);
            bs[8] = (byte)(block.TagAddr >> 16);
            bs[9] = (byte)(block.TagAddr >> 24);
            // Offset is an int, so -1 is written as four 0xFF bytes.
            bs[10] = (byte)block.Offset;
            bs[11] = (byte)(block.Offset >> 8);
            bs[12] = (byte)(block.Offset >> 16);
            bs[13] = (byte)(block.Offset >> 24);
            bs[14] = (byte)dataLen;
            bs[15] = (byte)(dataLen >> 8);
            bs[16] = (byte)(dataLen >> 16);
            bs[17] = (byte)(dataLen >> 24);
            // SleepTime and Timeout keep only their low 16 bits.
            bs[18] = (byte)(waittime);
            bs[19] = (byte)(waittime >> 8);
            bs[20] = (byte)(block.Timeout);
            bs[21] = (byte)(block.Timeout >> 8);
            // A positive AfterTimeout sets bit 0x80 of the high byte. Example: 300 = 0x012C gives
            // bs[22] = 0x2C and bs[23] = 0x81. Zero or a negative value leaves both bytes 0, and
            // bytes 24 to 31 are always left 0.
            if (block.AfterTimeout > 0)
            {
                bs[22] = (byte)(block.AfterTimeout);
                bs[23] = (byte)((block.AfterTimeout >> 8) | 0x80);
            }
            else
            {
                bs[22] = 0;
                bs[23] = 0;
            }
            Array.Copy(block.DataFour, 0, bs, 32, dataLen);
            return bs;
        }
        /// <summary>
        /// 计算Crc校验
        /// </summary>
        public ushort CaculateCRC(byte[] array, int offset, int count, ushort extenal)
        {
            ushort crc = 0;
            // If the range runs past the end of the array, this returns 0 without adding the extra
            // value.
            if ((offset + count) > array.Length)
                return crc;
            for (int i = 0; i < count; i++)
                crc += array[offset + i];
            crc += extenal;
            return crc;
        }
    }
}
