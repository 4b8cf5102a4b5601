/*
 * Drives DataAccessor against two receiving cards that sit on one IP and output and differ only by
 * Index. It writes a 16-byte block and reads it back from the second card in network mode, then
 * does the same in serial mode at byte offset 32. It then sends with IsPortMode set and finally
 * with an empty payload, printing each outcome. Routing comes from the SelectedEquipmentManager
 * singleton, so the mode and port flag must be set before the calls that depend on them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FourthGenProtocolLib;
using ProtocalLibComomon;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;

namespace Example
{
    /// <summary>
    /// 调用方自己的接收卡设备
    /// </summary>
    public class ReceivingCard : AbstractEquipment
    {
    }

    public static class Program
    {
        public static void Main()
        {
            // LogHelper writes through Trace, so this listener makes any log lines show on the
            // console among the printed results.
            Trace.Listeners.Add(new ConsoleTraceListener());
            IDataAccessor accessor = new DataAccessor();
            // 127.0.0.1 只是替身控制器的键，不会连接任何设备
            List<AbstractEquipment> cards = new List<AbstractEquipment>()
            {
                new ReceivingCard() { Id = 1, IpAddress = "127.0.0.1", OutputId = 1, Index = 0 },
                new ReceivingCard() { Id = 2, IpAddress = "127.0.0.1", OutputId = 1, Index = 1 }
            };
            // SendData below keeps isPublicDevice at its default true, which the tests pair with
            // this selected list; ReadData is instead handed one card.
            SelectedEquipmentManager.Instance.SelectedEquipmentList = cards;
            byte[] data = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF, 0x00 };

            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.NetSelfTestModeConfig;
            Console.WriteLine("Network send: " + accessor.SendData(new PackageRequestV4() { DataFour = data, TagAddr = 0x1000, Offset = -1 }));
            // With isPublicDevice false, the card passed in is the one read; Offset -1 is used for
            // both write and read.
            Print("Network read-back", accessor.ReadData(new PackageRequestV4() { TagAddr = 0x1000, Offset = -1, Length = data.Length }, false, cards[1]));

            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.SerialSelfTestModeConfig;
            Console.WriteLine("Serial send at offset 32: " + accessor.SendData(new PackageRequestV4() { DataFour = data, TagAddr = 0x2000, Offset = 32 }));
            // The tests expect reads at an offset to come back padded to a multiple of 16; with 16
            // bytes here that adds nothing.
            Print("Serial read-back at offset 32", accessor.ReadData(new PackageRequestV4() { TagAddr = 0x2000, Offset = 32, Length = data.Length }, false, cards[1]));

            // The flag stays set and the mode stays serial for the remaining calls; the tests
            // expect a port-mode send to replace DataFour with a V4 bin of file type 1002.
            SelectedEquipmentManager.Instance.IsPortMode = true;
            Console.WriteLine("Port-mode send (V4 bin): " + accessor.SendData(new PackageRequestV4() { DataFour = data, TagAddr = 0x3000, Offset = -1 }));
            // The tests expect an empty DataFour to give ParamError.
            Console.WriteLine("Send with empty DataFour: " + accessor.SendData(new PackageRequestV4() { DataFour = new byte[0] }));
        }

        private static void Print(string caption, PackageReadResult result)
        {
            // Data is printed as hyphen-separated hex pairs; a null Data prints as nothing after
            // the state.
            Console.WriteLine(caption + ": " + result.State + " " + BitConverter.ToString(result.Data ?? new byte[0]));
        }
    }
}
