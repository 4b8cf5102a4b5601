/*
 * Logs which cards an operation targets, as JSON, and how it ended, both through LogHelper. The
 * device overloads choose the globally selected list or the one handed in, following the same
 * isPublicDevice flag as IDataAccessor. The result overloads all reduce to a PackageResult, logged
 * as Info only for Succeed and as Error otherwise.
 */
using System.Collections.Generic;
using Common.Log;
using Newtonsoft.Json;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;

namespace DeviceLogHelper
{
    public static class DeviceLog
    {
        public static void LogDevices(bool isPublicDevice, List<AbstractEquipment> listEquipment)
        {
            LogHelper.WriteLog(new MsgInfo()
            {
                Caption = "操作设备",
                Content = JsonConvert.SerializeObject(isPublicDevice ? SelectedEquipmentManager.Instance.SelectedEquipmentList : listEquipment),
                ErrLevel = ErrLevel.Info
            });
        }

        public static void LogDevice(bool isPublicDevice, AbstractEquipment equipment)
        {
            // Wraps the card in a list so it logs with the same JSON shape; when isPublicDevice is
            // true the card is ignored and the whole selected list is logged.
            LogDevices(isPublicDevice, new List<AbstractEquipment>() { equipment });
        }

        public static void LogResult(bool result)
        {
            // A false bool maps to FailedToSend, so any plain failure logs as that state.
            LogResult(result ? PackageResult.Succeed : PackageResult.FailedToSend);
        }

        public static void LogResult(PackageReadResult result)
        {
            // Only the state is logged; the bytes read are not recorded.
            LogResult(result.State);
        }

        public static void LogResult(PackageResult result)
        {
            LogHelper.WriteLog(new MsgInfo()
            {
                Caption = "操作结果",
                Content = result.ToString(),
                ErrLevel = result == PackageResult.Succeed ? ErrLevel.Info : ErrLevel.Error
            });
        }
    }
}
