/*
 * Shared contracts for the LZMA coders: a coder streams input to output and reports byte counts
 * through ICodeProgress, encoder settings arrive as parallel arrays where propIDs[i] names the
 * setting whose value is properties[i], and the bytes WriteCoderProperties emits are the form
 * SetDecoderProperties accepts.
 */
using SevenZip.CommandLineParser;

namespace SevenZip
{
	public enum CoderPropID
	{
		DefaultProp,
		DictionarySize,
		UsedMemorySize,
		Order,
		BlockSize,
		PosStateBits,
		LitContextBits,
		LitPosBits,
		NumFastBytes,
		MatchFinder,
		MatchFinderCycles,
		NumPasses,
		Algorithm,
		NumThreads,
		EndMarker
	}

	public interface ICodeProgress
	{
		void SetProgress(long inSize, long outSize);
	}

	public interface ICoder
	{
		void Code(System.IO.Stream inStream, System.IO.Stream outStream, long inSize, long outSize, ICodeProgress progress);
	}

	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	}

	public interface ISetDecoderProperties
	{
		void SetDecoderProperties(byte[] properties);
	}

	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(System.IO.Stream outStream);
	}
}
