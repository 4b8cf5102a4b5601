// Stand-in for the network controller's self-test API, which is not here: it keeps the memory of each
// controller's receiving cards in this process, per IP address, and dials nothing.
using System;
using System.Collections.Concurrent;
using Nova.SampleFrameWork.Common;
using SI.ControllerNetworkLayer;
using Stubs;

namespace SI.ControllerMode.XxController
{
    public class XxControllerSelfTestToolController : NormalSingleton<XxControllerSelfTestToolController>
    {
        private readonly ConcurrentDictionary<string, CardMemory> controllers = new ConcurrentDictionary<string, CardMemory>();

        public bool WriteV1(string ip, SelfTestWriteRequestV1 request, int timeout)
        {
            string card = request.IsBroadcast ? null : request.OutputId + "/" + request.ScanBoardIndex;
            controllers.GetOrAdd(ip, _ => new CardMemory()).Write(card, request.TagAddr, Math.Max(request.Offset, 0), request.Data);
            return true;
        }

        /// <returns>回读数据的Base64</returns>
        public string GetV1(string ip, SelfTestReadRequestV1 request, int timeout)
        {
            byte[] data = controllers.GetOrAdd(ip, _ => new CardMemory()).Read(request.OutputId + "/" + request.ScanBoardIndex,
                request.TagAddr, Math.Max(request.Offset, 0), request.Length);
            return Convert.ToBase64String(data);
        }
    }
}
