/*
 * Wraps requests into the BinPackageFourth container. The single-request form replaces the
 * request's own DataFour with a one-block container and returns that same instance. The list form
 * returns a new request holding only the container.
 */
using System.Collections.Generic;

namespace FourthGenProtocolLib.Common
{
    public static class PackageRequestV4Ex
    {
        private static readonly BinPackageFourth Operate = new BinPackageFourth();

        public static PackageRequestV4 ToBinPackage(this PackageRequestV4 pv4)
        {
            // The argument is evaluated before the assignment, so the block is built from the
            // original DataFour; calling this again on the result would wrap the container inside
            // another container.
            pv4.DataFour = Operate.GetTlvBinPage(new List<PackageRequestV4>(){ pv4 });
            return pv4;
        }

        public static PackageRequestV4 ToBinPackage(this List<PackageRequestV4> pv4)
        {
            PackageRequestV4 package = new PackageRequestV4();
            package.DataFour = Operate.GetTlvBinPage(pv4);
            return package;
        }
    }
}
