/*
 * Process-wide selection read through Instance: the card list, connection mode, broadcast flag and
 * port flag. The mode defaults to NetSelfTestModeConfig and the list starts null; the tests reset
 * all four before each case.
 */
using System.Collections.Generic;
using Nova.SampleFrameWork.Common;

namespace SI.ControllerMode.Equipment
{
    /// <summary>
    /// 当前选中的设备与连接方式
    /// </summary>
    public class SelectedEquipmentManager : NormalSingleton<SelectedEquipmentManager>
    {
        public List<AbstractEquipment> SelectedEquipmentList { get; set; }

        public EquipmentConnectionMode SelectedEquipmentConnectionMode { get; set; }

        public bool IsBroadcast { get; set; }

        public bool IsPortMode { get; set; }
    }
}
