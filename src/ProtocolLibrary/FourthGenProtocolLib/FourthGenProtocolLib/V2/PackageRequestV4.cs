/*
 * Holds one fourth-generation parameter request: the payload, its target address, and its timing
 * values. DataAccessor, DirectDataAccessor and BinPackageFourth read these fields, and some of
 * them change it (Length, Timeout, ScanBoardIndex, DataFour).
 */
using ProtocalLibComomon;
using Nova.DMLayer.Common.Data;
using System;

namespace FourthGenProtocolLib
{
    public class PackageRequestV4 : IPackage
    {
        public byte[] DataFour { get; set; }

        public uint TagAddr { get; set; }

        /// <summary>
        /// DirectSend treats values of 0 or more as offset sends, while DirectRead treats only -1
        /// as the no-offset read.
        /// </summary>
        public int Offset { get; set; }

        public int Type { get; set; }

        public int Timeout { get; set; }

        public int AfterTimeout { get; set; }

        public int SleepTime { get; set; }

        public int PortIndex { get; set; }

        public int ScanBoardIndex { get; set; }

        public int Length { get; set; }


        /// <summary>
        /// Copies ten fields from a PackageRequest. DataFour is copied as an array reference, so
        /// both objects share the same bytes.
        /// </summary>
        public void ChangeToV4Pkg(PackageRequest pkg)
        {
            this.DataFour = pkg.DataFour;
            this.TagAddr = pkg.TagAddr;
            this.Timeout = pkg.Timeout;
            this.AfterTimeout = pkg.AfterTimeout;
            this.SleepTime = pkg.SleepTime;
            this.PortIndex = pkg.PortIndex;
            this.ScanBoardIndex = pkg.ScanBoardIndex;
            this.Length = pkg.Length;
            this.Offset = pkg.Offset;
            this.Type = pkg.Type;
        }
    }
}
