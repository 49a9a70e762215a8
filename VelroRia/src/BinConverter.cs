/*
 * Converts between byte arrays and marshaled structures, and between strings and zero-terminated
 * byte sequences. Structures are copied through Marshal after pinning the array, so the garbage
 * collector cannot move it while a raw pointer into it is in use. Strings are written as UTF-8
 * followed by one zero byte and read back up to the first zero byte or the array end.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace VelroRia{
	/// <summary>
	/// Summary description for BinConverter.
	/// </summary>
	public static class BinConverter{//Framework methodes was too slow
		public static byte[] WriteStruct(object item) {
			// The array is sized to the marshaled size of item, which may differ from its managed
			// size.
			byte[] buffer=new byte[Marshal.SizeOf(item)];
			GCHandle h=GCHandle.Alloc(buffer, GCHandleType.Pinned);
			Marshal.StructureToPtr(item, h.AddrOfPinnedObject(), false);
			h.Free();
            return buffer;
		}
		public static void WriteStruct(object item, byte[] buffer) {
			GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			Marshal.StructureToPtr(item, h.AddrOfPinnedObject(), false);
			h.Free();
		}
		public static void WriteStruct(object item, byte[] buffer, int offset) {
			GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			// The caller must make sure at least Marshal.SizeOf(item) bytes exist from offset
			// onward, since the pointer is passed without a length.
			Marshal.StructureToPtr(item, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), false);
			h.Free();
		}
		public static T ReadStruct<T>(FileStream fs) {
			byte[] buffer = new byte[Marshal.SizeOf(typeof(T))];
			// Consumes exactly the structure's marshaled size from the stream's current position,
			// advancing it.
			fs.Read(buffer, 0, Marshal.SizeOf(typeof(T)));
			GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			T item=(T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T));
			h.Free();
			return item;
		}
		public static T ReadStruct<T>(byte[] buffer) {
			GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			T item = (T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T));
			h.Free();
			return item;
		}
		public static T ReadStruct<T>(byte[] buffer, int offset) {
			GCHandle h = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			// Reads Marshal.SizeOf(T) bytes starting at offset, so the array must hold that many
			// past it.
			T item = (T)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), typeof(T));
			h.Free();
			return item;
		}
		public static string ReadString(byte[] buffer){
			int i=0;
			while(i<buffer.Length && buffer[i]!=0x00) { i++; }
			return Encoding.UTF8.GetString(buffer, 0, i);
		}
		public static string ReadString(byte[] buffer, int index){
			int i=0;
			while(i+index<buffer.Length && buffer[i+index]!=0x00) {i++;} 
			return Encoding.UTF8.GetString(buffer,index, i);
		}
		public static string ReadString(byte[] buffer, int index, int maxlenght){
			int i=0;
			// maxlenght bounds i+index, so it is an end position, not a length: index 4 and
			// maxlenght 10 read at most 6 bytes. This overload decodes as ASCII, unlike the UTF-8
			// ones.
			while(i+index<maxlenght && i+index<buffer.Length && buffer[i+index]!=0x00) {i++;} 
			return Encoding.ASCII.GetString(buffer,index,i);
		}
		public static void WriteString(string str, out byte[] buffer){
			byte[] temp=Encoding.UTF8.GetBytes(str);
			// One extra byte for the terminator, e.g. "héllo" encodes to 6 bytes and gives a
			// 7-byte array.
			buffer=new byte[temp.Length+1];
			for(int i=0;i<temp.Length;i++) buffer[i]=temp[i];
			buffer[buffer.Length-1]=0x00;
		}
		public static void WriteString(string str, out byte[] buffer, int index){
			// Encodes only the characters from index to the end of str.
			byte[] temp=Encoding.UTF8.GetBytes(str.ToCharArray(index, str.Length-index));
			buffer=new byte[temp.Length+1];
			for(int i=0;i<temp.Length;i++) buffer[i]=temp[i];
			buffer[buffer.Length-1]=0x00;
		}
		public static void WriteString(string str, out byte[] buffer, int index, int length){
			byte[] temp=Encoding.UTF8.GetBytes(str.ToCharArray(index, length));
			buffer=new byte[temp.Length+1];
			for(int i=0;i<temp.Length;i++) buffer[i]=temp[i];
			buffer[buffer.Length-1]=0x00;
		}
        public static int BinSize(Type t)
        {
            return Marshal.SizeOf(t);
        }
	}
}
