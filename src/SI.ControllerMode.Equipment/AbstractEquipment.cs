/*
 * Identifies a receiving card; the network route addresses it by IP, output and index, and the
 * serial route by index alone.
 */
namespace SI.ControllerMode.Equipment
{
    /// <summary>
    /// 接收卡设备：所在控制器的IP、输出口与序号
    /// </summary>
    public abstract class AbstractEquipment
    {
        public ulong Id { get; set; }

        public string IpAddress { get; set; }

        public uint OutputId { get; set; }

        public uint Index { get; set; }
    }
}
