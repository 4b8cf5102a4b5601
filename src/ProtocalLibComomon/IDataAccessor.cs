/*
 * Contract for sending packages to receiving cards and reading back from one card. isPublicDevice
 * chooses between the cards selected in SelectedEquipmentManager and those passed in.
 */
using System.Collections.Generic;
using SI.ControllerMode.Equipment;

namespace ProtocalLibComomon
{
    public interface IDataAccessor
    {
        PackageResult SendData(IPackage iPackage, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000, bool isSingleCardBoardcast = false);

        /// <summary>
        /// The tests expect a plain package to give FailedToSend here, and the same package after
        /// ToBinPackage to succeed.
        /// </summary>
        PackageResult SendBinData(IPackage iPackage, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false);

        /// <summary>
        /// With isPublicDevice false, Equipment is the one card read.
        /// </summary>
        PackageReadResult ReadData(IPackage iPackage, bool isPublicDevice = true, AbstractEquipment Equipment = null, int clientTimeout = 30000);

        PackageResult SendDataNew(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000, bool isSingleCardBoardcast = false, byte deviceType = 1);
    }
}
