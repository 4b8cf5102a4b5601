/*
 * Route to the cards: network controller self-test or direct serial link; network is the default
 * value.
 */
namespace SI.ControllerMode
{
    public enum EquipmentConnectionMode
    {
        NetSelfTestModeConfig,
        SerialSelfTestModeConfig
    }
}
