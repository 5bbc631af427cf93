/*
 * Tests the Binary helpers and the 7-bit reader and writer extensions by writing values to a
 * MemoryStream, rewinding Position to 0 and reading them back. It covers object round trips of
 * Place and HighValueData, variable-length int, long and signed encodings with their byte counts,
 * and malformed input. It also covers fixed-size primitives, reads past the end and raw struct
 * serialization.
 */
using System.IO;
using System.Runtime.InteropServices;
using Augmentation.Authorities.FeatureAuthority;
using Augmentation.Authorities.PlaceAuthority;
using Augmentation.Shared.Utility;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Read and write binary data with Binary.
	/// </summary>
	public class BinaryTests
	{
		/// <summary>
		/// Sequential layout fixes the field order, so raw bytes begin with Id; the size check uses
		/// Marshal.SizeOf rather than a literal, so any padding between Count and Scale is counted
		/// whatever it is.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct Header
		{
			public int Id;
			public short Count;
			public double Scale;
		}

		[Fact]
		public void PlaceRoundTripsThroughBinaryFormatter()
		{
			// The copies are compared by ToString, so the round trip is checked only as far as
			// ToString shows.
			Place place = new Place(new TestPlaces().SpringfieldIL);
			Place copy = (Place)Binary.ByteArrayToObject(Binary.ObjectToByteArray(place));
			Assert.Equal(place.ToString(), copy.ToString());
		}

		[Fact]
		public void HighValueDataRoundTripsThroughBinaryFormatter()
		{
			HighValueData data = new HighValueData(new HighValueItem(HighValueType.Relation, "daughter", "child", HighValueFlags.Female));
			HighValueData copy = (HighValueData)Binary.ByteArrayToObject(Binary.ObjectToByteArray(data));
			Assert.Equal(data.Items[0].ToString(), copy.Items[0].ToString());
		}

		/// <summary>
		/// At seven bits a byte, 127 fits one byte and 128 needs two; 300000 needs 19 bits, so
		/// three bytes; int.MaxValue has 31 bits, so five. -1 cast to int is written as its 32-bit
		/// pattern, so it also takes five bytes.
		/// </summary>
		[Theory]
		[InlineData(0L, 1)]
		[InlineData(127L, 1)]
		[InlineData(128L, 2)]
		[InlineData(300000L, 3)]
		[InlineData(int.MaxValue, 5)]
		[InlineData(-1L, 5)]
		public void SevenBitIntsAndLongsRoundTrip(long value, int intBytes)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write7BitEncodedInt((int)value);
			Assert.Equal(intBytes, stream.Length);
			// Scaling by a million takes int.MaxValue well past the int range and turns -1 into
			// -1000000, so the long encoding is tested on values the int path cannot hold; only
			// the int's length is checked.
			writer.Write7BitEncodedLong(value * 1000000);
			writer.Write7BitEncodedLong(value);
			stream.Position = 0;
			BinaryReader reader = new BinaryReader(stream);
			Assert.Equal((int)value, reader.Read7BitEncodedInt());
			Assert.Equal(value * 1000000, reader.Read7BitEncodedLong());
			Assert.Equal(value, reader.Read7BitEncodedLong());
		}

		/// <summary>
		/// In the signed form 63 and -63 fit one byte, but 64 and -100 need a second, so one bit of
		/// the value goes to the sign; 2^40 takes six bytes and -(2^50) takes eight.
		/// </summary>
		[Theory]
		[InlineData(0L, 1)]
		[InlineData(63L, 1)]
		[InlineData(-63L, 1)]
		[InlineData(64L, 2)]
		[InlineData(-100L, 2)]
		[InlineData(1L << 40, 6)]
		[InlineData(-(1L << 50), 8)]
		public void SevenBitSignedValuesRoundTrip(long value, int bytes)
		{
			MemoryStream stream = new MemoryStream();
			// The ten-byte scratch buffer is the most a 64-bit value can need at seven bits a
			// byte, since 64 / 7 rounds up to 10.
			Binary.Write7BitEncodedSigned(new BinaryWriter(stream), value, new byte[10]);
			Assert.Equal(bytes, stream.Length);
			stream.Position = 0;
			Assert.Equal(value, new BinaryReader(stream).Read7BitEncodedSigned());
		}

		[Fact]
		public void MalformedSevenBitValuesAreErrors()
		{
			// Each of the eleven bytes has its continuation bit 0x80 set, so no byte ends the
			// value; both readers are expected to throw FormatException instead of reading on past
			// their width.
			byte[] endless = { 0x80, 0x80, 0x80, 0x80, 0x80, 0x80, 0x80, 0x80, 0x80, 0x80, 0x80 };
			Assert.Throws<System.FormatException>(() => new BinaryReader(new MemoryStream(endless)).Read7BitEncodedInt());
			Assert.Throws<System.FormatException>(() => new BinaryReader(new MemoryStream(endless)).Read7BitEncodedLong());
		}

		[Fact]
		public void StreamPrimitivesRoundTrip()
		{
			MemoryStream stream = new MemoryStream();
			Binary.WriteByte(stream, 7);
			Binary.WriteChar(stream, 'é');
			Binary.WriteDouble(stream, 1.5);
			Binary.WriteFloat(stream, -2.25f);
			Binary.WriteInt(stream, -123456);
			Binary.WriteLong(stream, long.MinValue);
			Binary.WriteShort(stream, -300);
			Binary.WriteUInt(stream, uint.MaxValue);
			Binary.WriteULong(stream, ulong.MaxValue);
			Binary.WriteUShort(stream, 65000);
			Binary.WriteBytes(stream, new byte[] { 1, 2, 3 });
			stream.Position = 0;
			Assert.Equal(7, Binary.ReadByte(stream));
			Assert.Equal('é', Binary.ReadChar(stream));
			Assert.Equal(1.5, Binary.ReadDouble(stream));
			Assert.Equal(-2.25f, Binary.ReadFloat(stream));
			Assert.Equal(-123456, Binary.ReadInt(stream));
			Assert.Equal(long.MinValue, Binary.ReadLong(stream));
			Assert.Equal(-300, Binary.ReadShort(stream));
			Assert.Equal(uint.MaxValue, Binary.ReadUInt(stream));
			Assert.Equal(ulong.MaxValue, Binary.ReadULong(stream));
			Assert.Equal(65000, Binary.ReadUShort(stream));
			byte[] two = new byte[2];
			// Reading into a two-byte buffer takes exactly two bytes; ReadBytes with no count
			// returns the one byte left, and a count of 0 gives an empty array.
			Binary.ReadBytes(stream, two);
			Assert.Equal(new byte[] { 1, 2 }, two);
			Assert.Equal(new byte[] { 3 }, Binary.ReadBytes(stream));
			Assert.Empty(Binary.ReadBytes(stream, 0));
		}

		[Fact]
		public void ReadingPastTheEndIsAnError()
		{
			// A four-byte int from two bytes, and a two-byte fill from one byte, must both throw
			// rather than return partial data.
			Assert.Throws<EndOfStreamException>(() => Binary.ReadInt(new MemoryStream(new byte[] { 1, 2 })));
			Assert.Throws<EndOfStreamException>(() => Binary.ReadBytes(new MemoryStream(new byte[] { 1 }), new byte[2]));
		}

		[Fact]
		public void StructsSerializeRaw()
		{
			Header header = new Header { Id = 42, Count = -3, Scale = 0.5 };
			byte[] bytes = Binary.RawSerialize(header);
			Assert.Equal(Marshal.SizeOf<Header>(), bytes.Length);
			Assert.Equal(header, (Header)Binary.RawDeserialize(bytes, typeof(Header)));
			// With a length of 4 only the first field is kept: Id 42 as a little-endian int.
			Assert.Equal(new byte[] { 42, 0, 0, 0 }, Binary.RawSerialize(header, 4));

			MemoryStream stream = new MemoryStream();
			Binary.Write(stream, header);
			stream.Position = 0;
			Assert.Equal(header, (Header)Binary.Read(stream, typeof(Header)));
		}
	}
}
