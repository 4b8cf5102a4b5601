/*
 * Checks the bytes ToBinPackage produces. There is a 16-byte head with file type 1002 at byte 0,
 * the block count at byte 3 and a checksum at byte 12, then per package a 32-byte block header
 * followed by its data. The expected checksum is the sum of every byte after the head plus 0x5555,
 * cut to 16 bits. Parallel runs are off for the assembly, which keeps DataAccessorTests cases from
 * changing the shared SelectedEquipmentManager under each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FourthGenProtocolLib;
using FourthGenProtocolLib.Common;
using Nova.DMLayer.Common.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FourthGenProtocolLib.Tests
{
    public class BinPackageTests
    {
        [Fact]
        public void ToBinPackage_TwoPackages_GivesV4Bin()
        {
            PackageRequestV4 first = new PackageRequestV4() { DataFour = new byte[] { 1, 2, 3 }, TagAddr = 0x01020304, Offset = 0x10 };
            PackageRequestV4 second = new PackageRequestV4() { DataFour = new byte[] { 9, 8 }, TagAddr = 0x2000, Offset = -1 };

            byte[] bin = new List<PackageRequestV4>() { first, second }.ToBinPackage().DataFour;

            // The head is 16 bytes, then each block is 32 header bytes plus its data: 32+3=35 and
            // 32+2=34.
            Assert.Equal(16 + 35 + 34, bin.Length);
            Assert.Equal(1002, BitConverter.ToUInt16(bin, 0));
            Assert.Equal(2, BitConverter.ToUInt16(bin, 3));
            Assert.Equal((ushort)(bin.Skip(16).Sum(b => b) + 0x5555), BitConverter.ToUInt16(bin, 12));
            // Each block opens with its own total length as an Int32.
            Assert.Equal(35, BitConverter.ToInt32(bin, 16));
            // Within the block header: tag address at +6, offset at +10, data length at +14.
            Assert.Equal(0x01020304u, BitConverter.ToUInt32(bin, 16 + 6));
            Assert.Equal(0x10, BitConverter.ToInt32(bin, 16 + 10));
            Assert.Equal(3, BitConverter.ToInt32(bin, 16 + 14));
            // A package not built from an older one leaves the word at +22 at 0.
            Assert.Equal(0, BitConverter.ToUInt16(bin, 16 + 22));
            Assert.Equal(new byte[] { 1, 2, 3 }, bin.Skip(16 + 32).Take(3));
            // The second block starts at 16+35=51.
            Assert.Equal(34, BitConverter.ToInt32(bin, 51));
            Assert.Equal(0x2000u, BitConverter.ToUInt32(bin, 51 + 6));
            // Offset -1 is stored as is, as four 0xFF bytes.
            Assert.Equal(-1, BitConverter.ToInt32(bin, 51 + 10));
            Assert.Equal(2, BitConverter.ToInt32(bin, 51 + 14));
            Assert.Equal(new byte[] { 9, 8 }, bin.Skip(51 + 32));
        }

        [Fact]
        public void ToBinPackage_OnePackageFromOlderPackage_KeepsItsTimes()
        {
            PackageRequestV4 package = new PackageRequestV4();
            package.ChangeToV4Pkg(new PackageRequest() { DataFour = new byte[] { 5, 6 }, TagAddr = 0x40, Offset = 8, SleepTime = 0x0102, Timeout = 0x0304, AfterTimeout = 0x0506 });

            byte[] bin = package.ToBinPackage().DataFour;

            Assert.Equal(1, BitConverter.ToUInt16(bin, 3));
            Assert.Equal(0x40u, BitConverter.ToUInt32(bin, 16 + 6));
            Assert.Equal(8, BitConverter.ToInt32(bin, 16 + 10));
            // SleepTime lands at +18 and Timeout at +20.
            Assert.Equal(0x0102, BitConverter.ToUInt16(bin, 16 + 18));
            Assert.Equal(0x0304, BitConverter.ToUInt16(bin, 16 + 20));
            // AfterTimeout 0x0506 is expected as 0x8506, its top bit set.
            Assert.Equal(0x8506, BitConverter.ToUInt16(bin, 16 + 22));
            Assert.Equal(new byte[] { 5, 6 }, bin.Skip(16 + 32));
        }
    }
}
