/*
 * Names an LZ4 service whose CodecName reports "Unsafe 64"; its aliases set registers to 64-bit
 * unsigned integers, sized as long.
 */
using System;
using System.Runtime.CompilerServices;

namespace LZ4.Services
{
    using static Services.Interop;
    using Buffer = System.Byte;
    using Registers = UInt64;
    using RegSize = Int64;
    unsafe class Unsafe64LZ4Service : ILZ4Service
    {
        public string CodecName => "Unsafe 64";

        public Unsafe64LZ4Service()
        { }

    }
}
