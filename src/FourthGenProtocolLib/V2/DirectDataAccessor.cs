/*
 * Sends and reads parameter packages over a direct link to one scan board at a time, using the
 * FourthGenerationScanBoardAccessor singleton. DataAccessor calls both methods in serial self-test
 * mode, after setting ScanBoardIndex. DirectSend writes the data, then paces the caller: it sleeps
 * SleepTime, polls the board's state, and sleeps AfterTimeout. Both methods change fields on the
 * passed package (Timeout, Length), and later uses of the same object see those changes.
 */
using FourthGenProtocolLib.Common;
using Nova.SampleFrameWork.Common;
using ProtocalLibComomon;
using ProtocalLibComomon.Logic;
using SI.ControllerMode.Equipment;
using SI.ControllerNetworkLayer;
using System.Linq;
using System.Threading;
using Common.Log;
using Newtonsoft.Json;
using Nova.SILayer.HardwareWrapper.HWConfigAccessor;

namespace FourthGenProtocolLib
{
    public class DirectDataAccessor
    {
        /// <summary>
        /// isPublic chooses between the plain and the Ex send calls, and decides how the equipment
        /// to poll is found after a successful send.
        /// </summary>
        public static PackageResult DirectSend(PackageRequestV4 package, bool isPublic)
        {
            LogHelper.WriteLog(new MsgInfo()
            {
                Caption = "参数下发【直连】",
                Content = JsonConvert.SerializeObject(package),
                ErrLevel = ErrLevel.Info
            });
            bool result = false;
            // A missing or negative Timeout becomes 500 and is stored back into the caller's
            // package, so the Timeout check after the send always passes in this method.
            if (package.Timeout <= 0)
            {
                package.Timeout = 500;
            }
            // The offset sends return a byte count, while the no-offset sends return a bool. An
            // Offset of -1 or lower takes the no-offset path.
            if (package.Offset >= 0)
            {
                int sendLen = 0;
                if (isPublic)
                {
                    sendLen = NormalSingleton<FourthGenerationScanBoardAccessor>.Instance.SendDataWithOffsetAndDevice(package.DataFour,
                   package.TagAddr, (ushort)package.ScanBoardIndex, 1024, (package.Timeout + package.SleepTime), "", 0, package.Offset);
                }
                else
                {
                    sendLen = NormalSingleton<FourthGenerationScanBoardAccessor>.Instance.SendDataWithOffsetAndDeviceEx(package.DataFour,
                  package.TagAddr, (ushort)package.ScanBoardIndex, 1024, (package.Timeout + package.SleepTime), "", 0, package.Offset);
                }
                // In broadcast mode the returned length is not compared, so any send that returns
                // counts as success.
                if (!SelectedEquipmentManager.Instance.IsBroadcast)
                {
                    result = sendLen == package.DataFour.Length;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                if (isPublic)
                {
                    result = NormalSingleton<FourthGenerationScanBoardAccessor>.Instance.SendDataWithDevice(package.DataFour,
                      package.TagAddr, (ushort)package.ScanBoardIndex, (package.Timeout + package.SleepTime), "", 0, true);
                }
                else
                {
                    result = NormalSingleton<FourthGenerationScanBoardAccessor>.Instance.SendDataWithDeviceEx(package.DataFour,
                    package.TagAddr, (ushort)package.ScanBoardIndex, (package.Timeout + package.SleepTime), "", 0);
                }
            }

            DeviceLogHelper.DeviceLog.LogResult(result);
            if (result)
            {
                if (package.SleepTime > 0)
                {
                    Thread.Sleep(package.SleepTime);
                }

                // Example: with Timeout 500 the first polling argument is 500 / 100 + 1 = 6.
                if (package.Timeout > 0)
                {
                    AbstractEquipment abstractEquipment = null;
                    if (isPublic)
                    {
                        // Public mode always polls the first selected equipment and assumes the
                        // list is not empty.
                        abstractEquipment = SelectedEquipmentManager.Instance.SelectedEquipmentList[0];
                    }
                    else
                    {
                        // Looks up the equipment by PortIndex and ScanBoardIndex; if nothing
                        // matches, null is passed on to the poll.
                        abstractEquipment = SelectedEquipmentManager.Instance.SelectedEquipmentList?.FirstOrDefault(r => r.OutputId == package.PortIndex &&
                            r.Index == package.ScanBoardIndex);
                    }
                    NormalSingleton<PollingScannerLogic>.Instance.CheckOneScannerState(package.Timeout / 100 + 1, 100, 100, abstractEquipment);
                }
                if (package.AfterTimeout > 0)
                {
                    Thread.Sleep(package.AfterTimeout);
                }
                return PackageResult.Succeed;
            }
            else
            {
                // On failure none of the sleeps or the poll run.
                return PackageResult.FailedToSend;
            }
        }

        public static PackageReadResult DirectRead(PackageRequestV4 package)
        {
            LogHelper.WriteLog(new MsgInfo()
            {
                Caption = "参数回读【直连】",
                Content = JsonConvert.SerializeObject(package),
                ErrLevel = ErrLevel.Info
            });
            byte[] buffer = null;
            // Here only -1 selects the no-offset read, while DirectSend uses Offset >= 0, so an
            // Offset of -2 is read with an offset but sent without one.
            if (package.Offset != -1)
            {
                // Rounds Length up to a multiple of 16 and writes it back into the package: 20
                // gives remain 4 and becomes 32, while 32 stays 32.
                int remain = package.Length % 16;
                if (remain > 0)
                {
                    package.Length += (16 - remain);
                }
                buffer = NormalSingleton<FourthGenerationScanBoardAccessor>.Instance.ReadDataWithOffsetAndDevice(package.TagAddr,
                  (ushort)package.Length, package.Offset, (ushort)package.ScanBoardIndex, "", (byte)package.Type, 500);
            }
            else
            {
                buffer = NormalSingleton<FourthGenerationScanBoardAccessor>.Instance.ReadDataWithDevice(package.TagAddr,
                    (ushort)package.Length, (ushort)package.ScanBoardIndex, "", (byte)package.Type, 500);
            }
            // Success means the board returned exactly the requested length, counted after the
            // rounding above.
            bool result = buffer.Length == package.Length;
            DeviceLogHelper.DeviceLog.LogResult(result);
            return new PackageReadResult()
            {
                Data = buffer,
                State = result ? PackageResult.Succeed : PackageResult.FailedToSend
            };
        }
    }
}
