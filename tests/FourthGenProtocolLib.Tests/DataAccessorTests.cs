/*
 * Drives DataAccessor through IDataAccessor against two cards on one IP. It checks that sends in
 * each connection mode read back from both cards and that port mode and SendBinData use the V4
 * bin. It also checks which codes wrong packages and missing cards give. Each case first calls
 * Select to reset the shared SelectedEquipmentManager, which keeps mode, list and flags between
 * tests. Each row uses its own tag address, so earlier writes cannot satisfy a later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FourthGenProtocolLib;
using FourthGenProtocolLib.Common;
using ProtocalLibComomon;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using Xunit;

namespace FourthGenProtocolLib.Tests
{
    public class DataAccessorTests
    {
        /// <summary>
        /// Concrete card type, as AbstractEquipment is abstract.
        /// </summary>
        private class Card : AbstractEquipment
        {
        }

        /// <summary>
        /// A package that is not a PackageRequestV4, used to reach the ParamError paths.
        /// </summary>
        private class OtherPackage : IPackage
        {
        }

        private static readonly IDataAccessor Accessor = new DataAccessor();

        /// <summary>
        /// Same IP and output with indexes 0 and 1: the serial route tells them apart by index, the
        /// network route by output and index.
        /// </summary>
        private static readonly List<AbstractEquipment> Cards = new List<AbstractEquipment>()
        {
            new Card() { Id = 1, IpAddress = "127.0.0.1", OutputId = 1, Index = 0 },
            new Card() { Id = 2, IpAddress = "127.0.0.1", OutputId = 1, Index = 1 }
        };

        /// <summary>
        /// With isPublicDevice false the selected list is null, so only cards handed in can be
        /// reached; broadcast is set only for the public case, and port mode is always cleared.
        /// </summary>
        private static void Select(EquipmentConnectionMode mode, bool isPublicDevice, bool isBroadcast = false)
        {
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = mode;
            SelectedEquipmentManager.Instance.SelectedEquipmentList = isPublicDevice ? Cards : null;
            SelectedEquipmentManager.Instance.IsBroadcast = isPublicDevice && isBroadcast;
            SelectedEquipmentManager.Instance.IsPortMode = false;
        }

        /// <summary>
        /// Sends five bytes, either to the selected cards through SendData with defaults or to
        /// Cards through SendDataNew, then reads each card on its own; reading both cards proves
        /// the send reached every card.
        /// </summary>
        private static void SendAndReadBack(bool isPublicDevice, bool isBroadcast, uint tagAddr, int offset, byte[] expected)
        {
            byte[] data = { 1, 2, 3, 4, 5 };
            PackageRequestV4 package = new PackageRequestV4() { DataFour = data, TagAddr = tagAddr, Offset = offset };
            // For handed-in cards broadcast is an argument; in the public case it comes from the
            // IsBroadcast flag that Select set.
            PackageResult result = isPublicDevice ? Accessor.SendData(package) : Accessor.SendDataNew(package, false, Cards, isBroadcast);
            Assert.Equal(PackageResult.Succeed, result);
            foreach (AbstractEquipment card in Cards)
            {
                // The read uses the write's tag and offset and asks for exactly five bytes.
                PackageReadResult read = Accessor.ReadData(new PackageRequestV4() { TagAddr = tagAddr, Offset = offset, Length = data.Length }, false, card);
                Assert.Equal(PackageResult.Succeed, read.State);
                Assert.Equal(expected, read.Data);
            }
        }

        /// <summary>
        /// All four combinations of selected or handed-in cards and broadcast on or off; offset -1
        /// reads back exactly the five bytes.
        /// </summary>
        [Theory]
        [InlineData(true, false, 0x1000u)]
        [InlineData(true, true, 0x1001u)]
        [InlineData(false, false, 0x1002u)]
        [InlineData(false, true, 0x1003u)]
        public void SendData_OverNetworkController_ReachesEveryCard(bool isPublicDevice, bool isBroadcast, uint tagAddr)
        {
            Select(EquipmentConnectionMode.NetSelfTestModeConfig, isPublicDevice, isBroadcast);
            SendAndReadBack(isPublicDevice, isBroadcast, tagAddr, -1, new byte[] { 1, 2, 3, 4, 5 });
        }

        /// <summary>
        /// Serial rows cover offset 32, with and without broadcast, and offset -1 with both kinds
        /// of card list.
        /// </summary>
        [Theory]
        [InlineData(true, false, 0x2000u, 32)]
        [InlineData(false, true, 0x2001u, 32)]
        [InlineData(true, false, 0x2002u, -1)]
        [InlineData(false, false, 0x2003u, -1)]
        public void SendData_OverSerialLink_ReadsBackAtItsOffset(bool isPublicDevice, bool isBroadcast, uint tagAddr, int offset)
        {
            Select(EquipmentConnectionMode.SerialSelfTestModeConfig, isPublicDevice, isBroadcast);
            // 带偏移的回读长度补齐到16的倍数
            byte[] expected = offset < 0 ? new byte[] { 1, 2, 3, 4, 5 } : new byte[] { 1, 2, 3, 4, 5 }.Concat(new byte[11]).ToArray();
            // At offset 32 the five bytes come back as 16: the data followed by eleven zeros; with
            // -1 no padding is expected.
            SendAndReadBack(isPublicDevice, isBroadcast, tagAddr, offset, expected);
        }

        [Fact]
        public void SendData_InPortMode_SendsPackageAsV4Bin()
        {
            Select(EquipmentConnectionMode.NetSelfTestModeConfig, true);
            // Set after Select, which clears it.
            SelectedEquipmentManager.Instance.IsPortMode = true;
            PackageRequestV4 package = new PackageRequestV4() { DataFour = new byte[] { 1, 2, 3 }, TagAddr = 0x3000, Offset = -1 };
            Assert.Equal(PackageResult.Succeed, Accessor.SendData(package));
            // The package is expected to be changed in place, its DataFour now starting with file
            // type 1002.
            Assert.Equal(1002, BitConverter.ToUInt16(package.DataFour, 0));
        }

        [Fact]
        public void SendBinData_ToHandedInCards_SendsV4BinAndFailsOnRefusedBin()
        {
            // Not public, so the selected list is null and only the Cards passed in are targeted.
            Select(EquipmentConnectionMode.NetSelfTestModeConfig, false);
            PackageRequestV4 package = new PackageRequestV4() { DataFour = new byte[] { 1, 2, 3 }, TagAddr = 0x3100, Offset = -1 };
            // Raw bytes are not a valid V4 bin, so the send is refused with FailedToSend.
            Assert.Equal(PackageResult.FailedToSend, Accessor.SendBinData(package, false, Cards));
            // The same package after ToBinPackage passes the bin checks and succeeds.
            Assert.Equal(PackageResult.Succeed, Accessor.SendBinData(package.ToBinPackage(), false, Cards));
        }

        [Fact]
        public void Jobs_RefuseWrongPackagesAndMissingEquipment()
        {
            Select(EquipmentConnectionMode.NetSelfTestModeConfig, false);
            // An empty payload counts as a parameter error, just as a package of the wrong type
            // does.
            PackageRequestV4 empty = new PackageRequestV4() { DataFour = new byte[0] };
            Assert.Equal(PackageResult.ParamError, Accessor.SendData(new OtherPackage()));
            Assert.Equal(PackageResult.ParamError, Accessor.SendData(empty));
            Assert.Equal(PackageResult.ParamError, Accessor.SendBinData(new OtherPackage()));
            Assert.Equal(PackageResult.ParamError, Accessor.SendBinData(empty));
            // ReadData still returns a result object and carries the error in State.
            Assert.Equal(PackageResult.ParamError, Accessor.ReadData(new OtherPackage()).State);

            // A valid one-byte package, so the failures below come only from having no cards.
            PackageRequestV4 package = new PackageRequestV4() { DataFour = new byte[] { 1 }, TagAddr = 0x3200, Length = 1 };
            // With defaults the selected list is null after Select, and with false the handed-in
            // list is null; both give ToolNotConnected.
            Assert.Equal(PackageResult.ToolNotConnected, Accessor.SendBinData(package));
            Assert.Equal(PackageResult.ToolNotConnected, Accessor.SendBinData(package, false, null));
            // The missing-card checks repeat for both modes, since each mode takes its own route.
            foreach (EquipmentConnectionMode mode in new[] { EquipmentConnectionMode.NetSelfTestModeConfig, EquipmentConnectionMode.SerialSelfTestModeConfig })
            {
                SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = mode;
                Assert.Equal(PackageResult.ToolNotConnected, Accessor.SendData(package));
                Assert.Equal(PackageResult.ToolNotConnected, Accessor.SendData(package, false, null));
                // A read with no card, selected or handed in, reports ToolNotConnected in State.
                Assert.Equal(PackageResult.ToolNotConnected, Accessor.ReadData(package).State);
                Assert.Equal(PackageResult.ToolNotConnected, Accessor.ReadData(package, false, null).State);
            }
        }
    }
}
