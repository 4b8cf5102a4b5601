/*
 * Polls one receiving card for a reply by reading 16 bytes at tag address 0, retrying with a pause
 * between attempts. The route depends on the global connection mode. Serial mode reads through the
 * FourthGenerationScanBoardAccessor singleton by card index. Any other mode sends a self-test read
 * to the network controller at the card's IP, naming its output and index. A reply means the
 * serial read gave exactly 16 bytes, or the network read gave any non-null string.
 */
using System.Threading;
using Nova.SampleFrameWork.Common;
using Nova.SILayer.HardwareWrapper.HWConfigAccessor;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using SI.ControllerMode.XxController;
using SI.ControllerNetworkLayer;

namespace ProtocalLibComomon.Logic
{
    public class PollingScannerLogic : NormalSingleton<PollingScannerLogic>
    {
        /// <summary>
        /// Both routes read the same 16 bytes at tag address 0.
        /// </summary>
        private const uint StateTagAddr = 0;
        private const int StateLength = 16;

        /// <summary>
        /// 查询接收卡状态：最多询问retryCount次，每次间隔interval毫秒，每次最多等待timeout毫秒
        /// </summary>
        /// <returns>接收卡是否应答</returns>
        public bool CheckOneScannerState(int retryCount, int interval, int timeout, AbstractEquipment equipment)
        {
            // A null card counts as no reply, and no attempt is made.
            if (equipment == null)
            {
                return false;
            }
            // A retryCount of zero or less makes no attempt and returns false; with retryCount 3
            // and interval 100 there are up to three asks with two 100 ms sleeps, ending at the
            // first reply.
            for (int i = 0; i < retryCount; i++)
            {
                // The sleep comes only between attempts, so there is no wait before the first ask
                // or after the last failed one.
                if (i > 0)
                {
                    Thread.Sleep(interval);
                }
                if (AskState(timeout, equipment))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One synchronous attempt; timeout is handed on to the read call.
        /// </summary>
        private bool AskState(int timeout, AbstractEquipment equipment)
        {
            if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.SerialSelfTestModeConfig)
            {
                // Index is cast to ushort, so values above 65535 wrap; the port name is empty and
                // the device type is 0.
                byte[] buffer = NormalSingleton<FourthGenerationScanBoardAccessor>.Instance.ReadDataWithDevice(StateTagAddr,
                    StateLength, (ushort)equipment.Index, "", 0, timeout);
                // A null or short buffer counts as no reply.
                return buffer != null && buffer.Length == StateLength;
            }
            // OutputId and Index are cast to int, and offset -1 is passed.
            SelfTestReadRequestV1 request = new SelfTestReadRequestV1((int)equipment.OutputId, (int)equipment.Index, StateTagAddr, StateLength, -1);
            // Only null counts as failure; the returned content is not inspected.
            return XxControllerSelfTestToolController.Instance.GetV1(equipment.IpAddress, request, timeout) != null;
        }
    }
}
