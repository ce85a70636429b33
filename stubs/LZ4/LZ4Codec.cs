// Stand-in for the LZ4 library's called members (LZ4.LZ4Codec, LZ4.Services.ILZ4Service, LZ4.Services.Interop).
// The raw LZ4 block format is handed on to K4os.Compression.LZ4.
using K4os.Compression.LZ4;

namespace LZ4
{
    public static class LZ4Codec
    {
        public static int MaximumOutputLength(int inputLength)
        {
            return K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(inputLength);
        }

        public static unsafe int Encode64(byte* input, byte* output, int inputLength, int outputLength)
        {
            return K4os.Compression.LZ4.LZ4Codec.Encode(input, inputLength, output, outputLength);
        }

        /// <summary>Decodes a block, returns the decoded length or a negative number on error. With knownOutputLength the output must fill outputLength.</summary>
        public static unsafe int Decode64(byte* input, int inputLength, byte* output, int outputLength, bool knownOutputLength)
        {
            int length = K4os.Compression.LZ4.LZ4Codec.Decode(input, inputLength, output, outputLength);
            return (knownOutputLength && length != outputLength ? -1 : length);
        }
    }
}

namespace LZ4.Services
{
    public interface ILZ4Service
    {
        string CodecName { get; }
    }

    public static class Interop
    {
    }
}
