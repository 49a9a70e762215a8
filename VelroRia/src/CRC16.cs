/*
 * Buffers every block passed to HashCore and computes a single 16-bit CRC over all of it in
 * HashFinal; Initialize empties the buffer between hashes.
 */
using System;
using System.Security.Cryptography;
using System.IO;

namespace VelroRia
{
	public class CRC16 : HashAlgorithm
	{
		// CRC-16-CCITT:  x^16 + x^12 + x^5 + 1 
		private CRCTool crcTool = new CRCTool(CRCTool.CRCCode.CRC16);
		private ushort hash;
		private MemoryStream buffer = new MemoryStream();
 
		protected override void HashCore(byte[] array, int ibStart, int cbSize){
            byte[] target = new byte[cbSize];
			for(int iter=0; iter<cbSize; iter++)
				target[iter] = array[iter+ibStart];
			buffer.Write(target, 0, cbSize);
		}
 
		protected override byte[] HashFinal(){
			hash = (ushort)crcTool.Calculate(buffer.ToArray());
			// BitConverter writes the two bytes in the host machine's byte order.
			return(BitConverter.GetBytes(hash));
		}
 
		public override void Initialize(){
			buffer.SetLength(0);
		}
	}
}
