/*
 * Names an LZ4 service whose CodecName reports "Unsafe 32"; its aliases set registers to 32-bit
 * unsigned integers.
 */
using System;
using System.Runtime.CompilerServices;

namespace LZ4.Services
{
	using static Services.Interop;
	using Buffer = System.Byte;
	using Registers = UInt32;
	using RegSize = Int32;
	unsafe class Unsafe32LZ4Service : ILZ4Service
	{
		public string CodecName => "Unsafe 32";

		public Unsafe32LZ4Service()
		{ }

	}
}
