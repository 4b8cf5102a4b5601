/*
 * Routes parameter writes and reads for fourth-generation devices according to the selected
 * equipment's connection mode. In port mode, SendData packs the request with ToBinPackage and
 * hands it to SendBinData, which uploads it once in Base64 for every equipment id. In network
 * self-test mode, each request goes through the self-test tool controller (Send/Read). In serial
 * self-test mode, each request goes through DirectDataAccessor after ScanBoardIndex is set. The
 * caller's package is changed along the way (DataFour, ScanBoardIndex, Timeout, Length), so
 * reusing it after a call carries those values forward.
 */
using ProtocalLibComomon;
using ProtocalLibComomon.Logic;
using DeviceLogHelper;
using FourthGenProtocolLib.Common;
using Nova.SampleFrameWork.Common;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using SI.ControllerNetworkLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using SI.ControllerMode.XxController;
using Newtonsoft.Json;
using Common.Log;
using Nova.SILayer.HardwareWrapper.HWConfigAccessor;

namespace FourthGenProtocolLib
{
    public class DataAccessor : AbstractService<DataAccessor>, IDataAccessor
    {
        /// <summary>
        /// Public mode takes its targets from SelectedEquipmentManager, while non-public mode takes
        /// them from listEquipment. A multi-target send stops at the first failure and returns that
        /// result.
        /// </summary>
        public PackageResult SendData(IPackage iPackage, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000, bool isSingleCardBoardcast = false)
        {
            LogHelper.WriteLog(new MsgInfo()
            {
                Caption = "参数下发【CX】",
                Content = JsonConvert.SerializeObject(iPackage),
                ErrLevel = ErrLevel.Info
            });
            DeviceLog.LogDevices(isPublicDevice, listEquipment);
            // 检查参数
            PackageRequestV4 package = iPackage as PackageRequestV4;
            if (package == null)
            {
                return PackageResult.ParamError;
            }
            if (package.DataFour == null || package.DataFour.Length == 0)
            {
                return PackageResult.ParamError;
            }
            // Port mode is checked before the connection mode. ToBinPackage replaces
            // package.DataFour with the container, so the caller's object no longer holds the raw
            // data afterwards.
            if (SelectedEquipmentManager.Instance.IsPortMode)
            {
               return SendBinData(package.ToBinPackage(), isPublicDevice, listEquipment, isBroadcast);
            }
            #region 下发命令
            if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.NetSelfTestModeConfig)
            {
                PackageResult result = PackageResult.Unknown;
                if (isPublicDevice)
                {
                    if (SelectedEquipmentManager.Instance.SelectedEquipmentList == null || SelectedEquipmentManager.Instance.SelectedEquipmentList.Count == 0)
                    {
                        DeviceLog.LogResult(PackageResult.ToolNotConnected);
                        return PackageResult.ToolNotConnected;
                    }
                    // In broadcast mode one send to the first equipment stands for all of them.
                    if (SelectedEquipmentManager.Instance.IsBroadcast)
                    {
                        return Send(package, SelectedEquipmentManager.Instance.SelectedEquipmentList[0], true, clientTimeout);
                    }
                    else
                    {
                        // The list was checked to be non-empty above, so this loop runs at least
                        // once and result never stays Unknown.
                        for (int i = 0; i < SelectedEquipmentManager.Instance.SelectedEquipmentList?.Count; i++)
                        {
                            result = Send(package, SelectedEquipmentManager.Instance.SelectedEquipmentList[i], SelectedEquipmentManager.Instance.IsBroadcast, clientTimeout);
                            if (result != PackageResult.Succeed)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A null or empty listEquipment fails before any send, and unlike the public
                    // branch this is not written to the device log.
                    if (listEquipment == null || listEquipment.Count == 0)
                    {
                        return PackageResult.ToolNotConnected;
                    }
                    if (isBroadcast)
                    {
                        return Send(package, listEquipment[0], isBroadcast, clientTimeout);
                    }
                    else
                    {
                        for (int i = 0; i < listEquipment?.Count; i++)
                        {
                            result = Send(package, listEquipment[i], isBroadcast, clientTimeout);
                            if (result != PackageResult.Succeed)
                            {
                                break;
                            }
                        }
                    }
                }
                return result;
            }
            else if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.SerialSelfTestModeConfig)
            {
                // The same target selection is used as in network mode, but each send goes through
                // DirectSend with ScanBoardIndex overwritten in the shared package. After the
                // loop, the package keeps the index of the last equipment tried.
                PackageResult result = PackageResult.Unknown;
                if (isPublicDevice)
                {
                    if (SelectedEquipmentManager.Instance.SelectedEquipmentList == null || SelectedEquipmentManager.Instance.SelectedEquipmentList.Count == 0)
                    {
                        DeviceLog.LogResult(PackageResult.ToolNotConnected);
                        return PackageResult.ToolNotConnected;
                    }
                    // Public broadcast addresses the first equipment's index, while non-public
                    // broadcast below uses the fixed 0xFFFF index instead.
                    if (SelectedEquipmentManager.Instance.IsBroadcast)
                    {
                        package.ScanBoardIndex = (int)SelectedEquipmentManager.Instance.SelectedEquipmentList[0].Index;
                        result = DirectDataAccessor.DirectSend(package, true);
                    }
                    else
                    {
                        for (int i = 0; i < SelectedEquipmentManager.Instance.SelectedEquipmentList?.Count; i++)
                        {
                            package.ScanBoardIndex = (int)SelectedEquipmentManager.Instance.SelectedEquipmentList[i].Index;
                            result = DirectDataAccessor.DirectSend(package, true);
                            if (result != PackageResult.Succeed)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (listEquipment == null || listEquipment.Count == 0)
                    {
                        return PackageResult.ToolNotConnected;
                    }
                    if (isBroadcast)
                    {
                        package.ScanBoardIndex = 0xFFFF;
                        result = DirectDataAccessor.DirectSend(package, false);
                    }
                    else
                    {
                        for (int i = 0; i < listEquipment?.Count; i++)
                        {
                            package.ScanBoardIndex = (int)listEquipment[i].Index;
                            result = DirectDataAccessor.DirectSend(package, false);
                            if (result != PackageResult.Succeed)
                            {
                                break;
                            }
                        }
                    }
                }
                return result;
            }
            #endregion 
            // Connection modes other than the two self-test modes are rejected as a parameter
            // error, unless port mode handled the request above.
            return PackageResult.ParamError;
        }
        #region
        /// <summary>
        /// The pacing steps run after the write whether or not it succeeded. Unlike DirectSend, a
        /// Timeout of zero or less skips the poll here instead of being defaulted.
        /// </summary>
        private PackageResult Send(PackageRequestV4 package, AbstractEquipment equipment, bool isBroadcast = false, int clientTimeout = 30000)
        {
            PackageResult result;
            SelfTestWriteRequestV1 request = new SelfTestWriteRequestV1((int)equipment.OutputId, (int)equipment.Index, package.TagAddr, package.DataFour, package.Offset, isBroadcast);
            if (XxControllerSelfTestToolController.Instance.WriteV1(equipment.IpAddress, request, clientTimeout))
            {
                result = PackageResult.Succeed;
            }
            else
            {
                result = PackageResult.FailedToSend;
            }
            if (package.SleepTime > 0)
            {
                System.Threading.Thread.Sleep(package.SleepTime);
            }
            if (package.Timeout > 0)
            {
                // Example: Timeout 250 gives 250 / 100 + 1 = 3 as the first polling argument.
                PollingScannerLogic.Instance.CheckOneScannerState(package.Timeout / 100 + 1, 100, 100, equipment);
            }
            if (package.AfterTimeout > 0)
            {
                System.Threading.Thread.Sleep(package.AfterTimeout);
            }
            DeviceLog.LogResult(result);
            return result;
        }

        #endregion
        /// <summary>
        /// CX下发V4格式bin数据包
        /// </summary>
        /// <param name="iPackage">v4格式数据包</param>
        /// <param name="isPublicDevice">是否操作公共设备</param>
        /// <param name="listEquipment">设备信息</param>
        /// <param name="isBroadcast">是否广播发送</param>
        /// <returns>下发结果</returns>
        public PackageResult SendBinData(IPackage iPackage, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false)
        {
            LogHelper.WriteLog(new MsgInfo()
            {
                Caption = "参数下发【CX】【Bin】",
                ErrLevel = ErrLevel.Info
            });
            DeviceLog.LogDevices(isPublicDevice, listEquipment);
            // 检查参数
            PackageRequestV4 package = iPackage as PackageRequestV4;
            if (package == null)
            {
                return PackageResult.ParamError;
            }
            if (package.DataFour == null || package.DataFour.Length == 0)
            {
                return PackageResult.ParamError;
            }
            PackageResult result = PackageResult.Succeed;
            // In both branches every equipment id goes into one upload addressed to the first
            // equipment's IpAddress. The result depends only on the bool returned by that call.
            if (isPublicDevice)
            {
                //检查当前公共设备
                if (SelectedEquipmentManager.Instance.SelectedEquipmentList == null || SelectedEquipmentManager.Instance.SelectedEquipmentList.Count == 0)
                {
                    return PackageResult.ToolNotConnected;
                }
                List<ulong> idList = new List<ulong>();
                SelectedEquipmentManager.Instance.SelectedEquipmentList.ForEach(c => idList.Add(c.Id));
                // The container is sent as a Base64 string of package.DataFour.
                var 北向结果 = XxControllerCabinetController.Instance.MxPutCabinetRvCardBinAsync(SelectedEquipmentManager.Instance.SelectedEquipmentList[0].IpAddress, idList, Convert.ToBase64String(package.DataFour), true);
                if (!北向结果)
                {
                    result = PackageResult.FailedToSend;
                }
                else
                {
                    result = PackageResult.Succeed;
                }
            }
            else
            {
                if (listEquipment == null || listEquipment.Count == 0)
                {
                    return PackageResult.ToolNotConnected;
                }
                List<ulong> idList = new List<ulong>();
                listEquipment.ForEach(c => idList.Add(c.Id));
                var 北向结果 = XxControllerCabinetController.Instance.MxPutCabinetRvCardBinAsync(listEquipment[0].IpAddress, idList, Convert.ToBase64String(package.DataFour), true);
                if (!北向结果)
                {
                    result = PackageResult.FailedToSend;
                }
                else
                {
                    result = PackageResult.Succeed;
                }
            }
            return result;
        }

        /// <summary>
        /// CX回读V4格式数据包
        /// </summary>
        /// <param name="iPackage">v4格式数据包</param>
        /// <param name="isPublicDevice">是否操作公共设备</param>
        /// <param name="Equipment">设备信息</param>
        /// <returns>回读结果</returns>
        public PackageReadResult ReadData(IPackage iPackage, bool isPublicDevice = true, AbstractEquipment Equipment = null, int clientTimeout = 30000)
        {
            // Reads skip the DataFour check that sends make, since only TagAddr, Length and Offset
            // describe what to read.
            LogHelper.WriteLog(new MsgInfo()
            {
                Caption = "参数回读【CX】",
                Content = JsonConvert.SerializeObject(iPackage),
                ErrLevel = ErrLevel.Info
            });
            DeviceLog.LogDevice(isPublicDevice, Equipment);
            // 检查参数
            PackageRequestV4 package = iPackage as PackageRequestV4;
            if (package == null)
            {
                return new PackageReadResult { State = PackageResult.ParamError };
            }
            PackageReadResult result = new PackageReadResult { State = PackageResult.Unknown };
            #region 读取数据
            if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.NetSelfTestModeConfig)
            {
                #region
                if (isPublicDevice)
                {
                    if (SelectedEquipmentManager.Instance.SelectedEquipmentList == null || SelectedEquipmentManager.Instance.SelectedEquipmentList.Count == 0)
                    {
                        result.State = PackageResult.ToolNotConnected;
                        return result;
                    }
                    // Public mode reads from the first selected equipment only.
                    result = Read(package, SelectedEquipmentManager.Instance.SelectedEquipmentList[0]);
                }
                else
                {
                    if (Equipment == null)
                    {
                        result.State = PackageResult.ToolNotConnected;
                        return result;
                    }
                    result = Read(package, Equipment);
                }
                #endregion
            }
            else if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.SerialSelfTestModeConfig)
            {
                #region
                if (isPublicDevice)
                {
                    if (SelectedEquipmentManager.Instance.SelectedEquipmentList == null || SelectedEquipmentManager.Instance.SelectedEquipmentList.Count == 0)
                    {
                        result.State = PackageResult.ToolNotConnected;
                        return result;
                    }
                    package.ScanBoardIndex = (int)SelectedEquipmentManager.Instance.SelectedEquipmentList[0].Index;
                    // DirectRead may round package.Length up to a multiple of 16, and the change
                    // persists in the caller's package.
                    result = DirectDataAccessor.DirectRead(package);
                }
                else
                {
                    if (Equipment == null)
                    {
                        result.State = PackageResult.ToolNotConnected;
                        return result;
                    }
                    package.ScanBoardIndex = (int)Equipment.Index;
                    result = DirectDataAccessor.DirectRead(package);
                }
                #endregion
            }
            else
            {
                // Any other connection mode returns ParamError with no Data.
                result.State = PackageResult.ParamError;
            }
            #endregion
            return result;
        }

        private PackageReadResult Read(PackageRequestV4 package, AbstractEquipment equipment)
        {
            PackageReadResult result = new PackageReadResult();
            SelfTestReadRequestV1 request = new SelfTestReadRequestV1((int)equipment.OutputId, (int)equipment.Index, package.TagAddr, package.Length, package.Offset);
            // This read uses a fixed timeout of 150000 and does not take clientTimeout from
            // ReadData.
            string v1Str = XxControllerSelfTestToolController.Instance.GetV1(equipment.IpAddress, request, 150000);
            // A non-null reply is decoded as Base64. A reply that is not valid Base64 makes
            // FromBase64String throw a FormatException.
            if (v1Str != null)
            {
                result.State = PackageResult.Succeed;
                result.Data = Convert.FromBase64String(v1Str);
            }
            else
            {
                result.State = PackageResult.FailedToSend;
                result.Data = null;
            }
            if (package.SleepTime > 0)
            {
                System.Threading.Thread.Sleep(package.SleepTime);
            }
            if (package.Timeout > 0)
            {
                // The polling arguments differ from Send: Timeout 3000 gives 3000 / 1000 + 1 = 4.
                // As in Send, the pacing runs even when the read failed.
                PollingScannerLogic.Instance.CheckOneScannerState(package.Timeout / 1000 + 1, 500, 1000, equipment);
            }
            if (package.AfterTimeout > 0)
            {
                System.Threading.Thread.Sleep(package.AfterTimeout);
            }
            DeviceLog.LogResult(result);
            return result;
        }

        #region

        /// <summary>
        /// Forwards to SendData, and deviceType is not passed along.
        /// </summary>
        public PackageResult SendDataNew(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000, bool isSingleCardBoardcast = false, byte deviceType = 1)
        {
            return SendData(package, isPublicDevice, listEquipment, isBroadcast, clientTimeout, isSingleCardBoardcast);
        }

        #endregion
    }
}
