/*
 * Converts values to and from bytes on streams in four ways. Fixed-size primitives go through
 * BitConverter in the platform's byte order, using the cached length fields. Structures are
 * marshalled through a temporary unmanaged block. Object graphs go through BinaryFormatter.
 * Integers can also be stored in two variable-length formats: an unsigned one that writes the low
 * seven-bit group first, and a signed one that writes the high group first and keeps the sign in
 * the first byte. Every fixed-size read goes through ReadBytes(Stream, byte[]), which fills the
 * whole buffer or throws, so a truncated stream never yields a partly built value.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;

namespace Augmentation.Shared.Utility
{
	/// <summary>
	/// Methods to help with binary data reading and writing.
	/// </summary>
	public static class Binary
	{
		/// <summary>
		/// Each type is paired with its byte count, and the Read and Write methods for that type
		/// size their buffers and writes from it, so a value written by one method is read back by
		/// its partner only while these sizes agree.
		/// </summary>
		internal static readonly Type byteType = typeof(byte);
		internal static readonly int byteLength = Marshal.SizeOf(byteType);

		internal static readonly Type charType = typeof(char);
		/// <summary>
		/// sizeof is used here because Marshal.SizeOf reports the one-byte marshalled size of char,
		/// while BitConverter produces and consumes two bytes per char.
		/// </summary>
		internal static readonly int charLength = sizeof(char);

		internal static readonly Type doubleType = typeof(double);
		internal static readonly int doubleLength = Marshal.SizeOf(doubleType);

		internal static readonly Type floatType = typeof(float);
		internal static readonly int floatLength = Marshal.SizeOf(floatType);

		internal static readonly Type intType = typeof(int);
		internal static readonly int intLength = Marshal.SizeOf(intType);

		internal static readonly Type longType = typeof(long);
		internal static readonly int longLength = Marshal.SizeOf(longType);

		internal static readonly Type shortType = typeof(short);
		internal static readonly int shortLength = Marshal.SizeOf(shortType);

		internal static readonly Type uintType = typeof(uint);
		internal static readonly int uintLength = Marshal.SizeOf(uintType);

		internal static readonly Type ulongType = typeof(ulong);
		internal static readonly int ulongLength = Marshal.SizeOf(ulongType);

		internal static readonly Type ushortType = typeof(ushort);
		internal static readonly int ushortLength = Marshal.SizeOf(ushortType);

		// 7 bit encoding constants, see: http://msdn.microsoft.com/en-us/library/system.io.binarywriter.write7bitencodedint.aspx
		private const int VariableByteBits = 7;
		/// <summary>
		/// Each encoded byte carries seven payload bits in its low bits; the top bit (128) marks
		/// that another byte follows.
		/// </summary>
		private const byte VariableByteMask = 127;
		private const byte VariableByteContinue = 128;
		/// <summary>
		/// Only the signed format uses this bit: bit 6 of its first byte holds the sign, which
		/// leaves six payload bits in that byte.
		/// </summary>
		private const byte VariableByteSign = 64;

		#region Serialization

		public static object ByteArrayToObject(byte[] buffer)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			using (var stream = new MemoryStream(buffer))
			{
				// Reads back a graph in the form ObjectToByteArray produces; the result has to be
				// cast by the caller.
				return formatter.Deserialize(stream);
			}
		}

		public static byte[] ObjectToByteArray(object obj)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			using (var stream = new MemoryStream())
			{
				binaryFormatter.Serialize(stream, obj);
				// ToArray returns only the bytes written, not the stream's spare capacity.
				return stream.ToArray();
			}
		}

		#endregion

		#region Deserialization

		// Methods to deserialize bytes into an object and serialize as bytes. But will 
		// also deserialize raw C/C++ headers.
		// Help thread: http://www.codeproject.com/Messages/3932240/Re-How-to-save-as-read-binary-files-in-C.aspx

		public static object RawDeserialize(byte[] data, Type type)
		{
			// PtrToStructure reads Marshal.SizeOf(type) bytes from the block, so data should be at
			// least that long.
			IntPtr pointer = Marshal.AllocHGlobal(data.Length);
			Marshal.Copy(data, 0, pointer, data.Length);
			var obj = Marshal.PtrToStructure(pointer, type);
			// The returned object is a managed copy, so the unmanaged block can be released before
			// returning.
			Marshal.FreeHGlobal(pointer);
			return obj;
		}

		public static byte[] RawSerialize(object data)
		{
			var size = Marshal.SizeOf(data);
			IntPtr pointer = Marshal.AllocHGlobal(size);
			// The block is freshly allocated, so there is no earlier structure in it whose
			// contents need releasing first.
			Marshal.StructureToPtr(data, pointer, false);
			byte[] bytes = new byte[size];
			Marshal.Copy(pointer, bytes, 0, size);
			Marshal.FreeHGlobal(pointer);
			return bytes;
		}

		/// <summary>
		/// The block and the result are both length bytes and StructureToPtr writes the full
		/// marshalled size, so length should be at least Marshal.SizeOf(data).
		/// </summary>
		public static byte[] RawSerialize(object data, int length)
		{
			byte[] bytes = new byte[length];
			IntPtr pointer = Marshal.AllocHGlobal(length);
			Marshal.StructureToPtr(data, pointer, false);
			Marshal.Copy(pointer, bytes, 0, length);
			Marshal.FreeHGlobal(pointer);
			return bytes;
		}

		#endregion

		#region Read

		public static object Read(Stream stream, Type objectType)
		{
			// Reads exactly the marshalled size of the type, so it consumes what Write emitted for
			// a value of that type.
			var length = Marshal.SizeOf(objectType);
			var buffer = ReadBytes(stream, length);
			return RawDeserialize(buffer, objectType);
		}

		#endregion

		#region Read7Bit

		/// <summary>
		/// Read an Int32 written in 7 bit encoding (last bit is payload if more bytes/set)
		/// </summary>
		public static int Read7BitEncodedInt(this BinaryReader reader)
		{
			byte last;
			int result = 0;
			int shift = 0;

			do
			{
				// Checked before each read, so a fifth byte is still accepted but a value that
				// needs a sixth throws; -1 is written as FF FF FF FF 0F, which uses all five.
				if (shift == 5 * VariableByteBits)  // 5 bytes max per Int32
					throw new FormatException("Bad 7 Bit Int32");
				last = reader.ReadByte();
				// Groups arrive lowest first: AC 02 gives 0x2C (44) plus 2 << 7 (256), which is
				// 300.
				result |= (last & VariableByteMask) << shift;
				shift += VariableByteBits;
			} while ((last & VariableByteContinue) != 0);

			return result;
		}

		/// <summary>
		/// Read a signed Int64 written in 7 bit encoding (last bit is payload if more bytes/set)
		/// </summary>
		public static long Read7BitEncodedLong(this BinaryReader reader)
		{
			byte last;
			long result = 0;
			long shift = 0;

			do
			{
				// Same limit as for Int32 but with ten bytes, which is what Write7BitEncodedLong
				// emits for any negative value.
				if (shift == 10 * VariableByteBits)  // 10 bytes max per Int64
					throw new FormatException("Bad 7 Bit Int64");
				last = reader.ReadByte();
				// The cast to long comes before the shift so that groups above bit 31 are kept;
				// masking the count to six bits keeps it within a long's 0 to 63 range.
				result |= ((long)(last & VariableByteMask)) << (int)(shift & 0x3f);
				shift += VariableByteBits;
			} while ((last & VariableByteContinue) != 0);

			return result;
		}

		/// <summary>
		/// Reads the signed format from Write7BitEncodedSigned: C1 48 sets the sign and starts with
		/// 1 (0xC1 &amp; 63), then 1 &lt;&lt; 7 | 72 is 200, giving -200.
		/// </summary>
		public static long Read7BitEncodedSigned(this BinaryReader reader)
		{
			byte next = reader.ReadByte();
			bool sign = (next & VariableByteSign) != 0;
			long result = next & (VariableByteSign - 1);
			bool more = (next & VariableByteContinue) != 0;

			while (more)
			{
				next = reader.ReadByte();
				result <<= VariableByteBits;
				result |= (byte)(next & VariableByteMask);
				more = (next & VariableByteContinue) != 0;
			}
			if (sign) result = -result;
			return result;
		}

		#endregion

		#region ReadByte

		public static byte ReadByte(Stream stream)
		{
			// Stream.ReadByte signals the end with -1, which is turned into an exception so that
			// -1 never becomes byte 255.
			int value = stream.ReadByte();
			if (value < 0)
				throw new EndOfStreamException();

			return (byte)value;
		}

		#endregion

		#region ReadBytes

		public static byte[] ReadBytes(Stream stream)
		{
			var outputStream = new MemoryStream(4096);
			var buffer = new byte[4096];

			// Copies the rest of the stream in 4096-byte chunks. A read that returns zero is tried
			// once more, so the loop ends only after two zero reads in a row.
			var length = stream.Read(buffer, 0, 4096);
			while (length > 0)
			{
				outputStream.Write(buffer, 0, length);
				length = stream.Read(buffer, 0, 4096);

				// Just in case it returned prematurely try one more time
				if (length == 0)
					length = stream.Read(buffer, 0, 4096);
			}

			return outputStream.ToArray();
		}

		public static byte[] ReadBytes(Stream stream, int length)
		{
			// A zero length returns at once without touching the stream; a negative length fails
			// when the array is created.
			if (length == 0)
				return new byte[] { };

			var buffer = new byte[length];
			ReadBytes(stream, buffer);

			return buffer;
		}

		public static void ReadBytes(Stream stream, byte[] bytes)
		{
			if (bytes.Length == 0)
				return;

			// Reads until the buffer is full; a stream that ends first throws EndOfStreamException.
			stream.ReadExactly(bytes, 0, bytes.Length);
		}

		#endregion

		#region ReadChar

		public static char ReadChar(Stream stream)
		{
			var bytes = ReadBytes(stream, charLength);

			// BitConverter uses the machine's byte order, so these values round-trip only between
			// machines with the same endianness.
			return BitConverter.ToChar(bytes, 0);
		}

		#endregion

		#region ReadDouble

		public static double ReadDouble(Stream stream)
		{
			var bytes = ReadBytes(stream, doubleLength);

			return BitConverter.ToDouble(bytes, 0);
		}

		#endregion

		#region ReadFloat

		public static float ReadFloat(Stream stream)
		{
			var bytes = ReadBytes(stream, floatLength);

			return BitConverter.ToSingle(bytes, 0);
		}

		#endregion

		#region ReadInt

		public static int ReadInt(Stream stream)
		{
			var bytes = ReadBytes(stream, intLength);

			return BitConverter.ToInt32(bytes, 0);
		}

		#endregion

		#region ReadLong

		public static long ReadLong(Stream stream)
		{
			var bytes = ReadBytes(stream, longLength);

			return BitConverter.ToInt64(bytes, 0);
		}

		#endregion

		#region ReadShort

		public static short ReadShort(Stream stream)
		{
			var bytes = ReadBytes(stream, shortLength);

			return BitConverter.ToInt16(bytes, 0);
		}

		#endregion

		#region ReadUInt

		public static uint ReadUInt(Stream stream)
		{
			var bytes = ReadBytes(stream, uintLength);

			return BitConverter.ToUInt32(bytes, 0);
		}

		#endregion

		#region ReadULong

		public static ulong ReadULong(Stream stream)
		{
			var bytes = ReadBytes(stream, ulongLength);

			return BitConverter.ToUInt64(bytes, 0);
		}

		#endregion

		#region ReadUShort

		public static ushort ReadUShort(Stream stream)
		{
			var bytes = ReadBytes(stream, ushortLength);

			return BitConverter.ToUInt16(bytes, 0);
		}

		#endregion

		#region Write

		public static void Write(Stream stream, object data)
		{
			// Writes the marshalled bytes of a structure; Read with the same type consumes exactly
			// these bytes.
			WriteBytes(stream, RawSerialize(data));
		}

		#endregion

		#region Write7Bit

		/// <summary>
		/// Write an Int32 value in 7 bit encoding (last bit is payload if more bytes/set)
		/// </summary>
		public static void Write7BitEncodedInt(this BinaryWriter writer, int value)
		{
			// The uint cast makes negative values shift in zeros; 300 is written as (300 | 128)
			// cast to byte, 0xAC, then 300 >> 7, which is 2.
			uint num = (uint)value;
			while (num >= VariableByteContinue)
			{
				writer.Write((byte)(num | VariableByteContinue));
				num >>= VariableByteBits;
			}
			writer.Write((byte)num);
		}

		/// <summary>
		/// Write an Int64 value in 7 bit encoding (last bit is payload if more bytes/set)
		/// </summary>
		public static void Write7BitEncodedLong(this BinaryWriter writer, long value)
		{
			// Negative values become large unsigned numbers and always take ten bytes.
			ulong num = (ulong)value;
			while (num >= VariableByteContinue)
			{
				writer.Write((byte)(num | VariableByteContinue));
				num >>= VariableByteBits;
			}
			writer.Write((byte)num);
		}

		/// <summary>
		/// The caller supplies the scratch buffer, which must be large enough for every byte of the
		/// encoding. For example, -200 sets the sign and encodes 200 as 0x81 then 0x48 (72); the
		/// sign bit then turns the first byte into 0xC1.
		/// </summary>
		public static void Write7BitEncodedSigned(this BinaryWriter writer, long value, byte[] buffer)
		{
			bool sign = value < 0;
			if (sign)
				value = -value;
			byte size = 0;
			int i = 0;
			// Counts how many bits lie above the six that fit in the first byte: 200 >> 6 is 3,
			// which needs one more seven-bit group, so size becomes 7.
			for (ulong more = (ulong)(value >> 6); more != 0; more >>= VariableByteBits)
				size += VariableByteBits;
			for (; size > 0; size -= VariableByteBits)
				buffer[i++] = (byte)(VariableByteContinue | (byte)(value >> size));
			buffer[i] = (byte)(value & (VariableByteMask));
			if (sign)
				buffer[0] = (byte)(buffer[0] | VariableByteSign);
			// The pre-increment turns the index of the last byte into the number of bytes to
			// write.
			writer.Write(buffer, 0, ++i);
		}

		#endregion

		#region WriteByte

		public static void WriteByte(Stream stream, byte data)
		{
			stream.WriteByte(data);
		}

		#endregion

		#region WriteBytes

		public static void WriteBytes(Stream stream, byte[] data)
		{
			stream.Write(data, 0, data.Length);
		}

		#endregion

		#region WriteChar

		public static void WriteChar(Stream stream, char data)
		{
			var bytes = BitConverter.GetBytes(data);

			// GetBytes returns exactly charLength bytes, so the whole array is written; the other
			// Write methods follow the same pattern with their own lengths.
			stream.Write(bytes, 0, charLength);
		}

		#endregion

		#region WriteDouble

		public static void WriteDouble(Stream stream, double data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, doubleLength);
		}

		#endregion

		#region WriteFloat

		public static void WriteFloat(Stream stream, float data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, floatLength);
		}

		#endregion

		#region WriteInt

		public static void WriteInt(Stream stream, int data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, intLength);
		}

		#endregion

		#region WriteLong

		public static void WriteLong(Stream stream, long data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, longLength);
		}

		#endregion

		#region WriteShort

		public static void WriteShort(Stream stream, short data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, shortLength);
		}

		#endregion

		#region WriteUInt

		public static void WriteUInt(Stream stream, uint data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, uintLength);
		}

		#endregion

		#region WriteULong

		public static void WriteULong(Stream stream, ulong data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, ulongLength);
		}

		#endregion

		#region WriteUShort

		public static void WriteUShort(Stream stream, ushort data)
		{
			var bytes = BitConverter.GetBytes(data);

			stream.Write(bytes, 0, ushortLength);
		}

		#endregion
	}
}
