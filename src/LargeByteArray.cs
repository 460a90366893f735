using System;

using System.Collections.Generic;

using System.Linq;



using System.IO;

namespace MagnetometerViewer
{
    /// <summary>
    /// Stores a byte sequence longer than one .NET array allows by splitting it into chunks of at
    /// most one gibibyte each.
    /// </summary>
    public class LargeByteArray
    {
        public UInt64 Length;

        private List<byte[]> arrays;

        /// <summary>
        /// Chunk size, 2^30 bytes; an index splits into chunk index / block and offset index %
        /// block, e.g. index 3,221,225,472 lands in chunk 3 at offset 0.
        /// </summary>
        const UInt64 block = 1024 * 1024 * 1024;

        public LargeByteArray(UInt64 size)
        {
            Length = size;
            arrays = new List<byte[]>();
            UInt64 remaining = Length;
            // A size of zero leaves the chunk list empty; a size of 2.5 GiB gives chunks of 1, 1
            // and 0.5 GiB.
            while (remaining != 0)
            {
                UInt64 temp = Math.Min(block, remaining);
                arrays.Add(new byte[Math.Min(block, temp)]);
                remaining -= temp;
            }
        }

        public void resize(UInt64 size)
        {
            // Rounds up, so any partial last chunk counts as a whole chunk.
            UInt64 newCount = (UInt64)Math.Ceiling(size / (block * 1.0));
            UInt64 delCount = (UInt64)arrays.Count - newCount;
            arrays.RemoveRange((int)newCount, (int)delCount);
            byte[] last = arrays.Last();
            Array.Resize(ref last, (int)(size % block));
            Length = size;
        }


        /// <summary>
        /// Copies size bytes from the start of array into this buffer at position start, splitting
        /// the copy at chunk boundaries.
        /// </summary>
        public void copyInto(byte[] array,UInt64 start, UInt64 size)
        {
            UInt64 startPtr = start;
            UInt64 remaining = size;
            while (remaining != 0)
            {
                // Copies no further than the end of the current chunk, so each BlockCopy stays
                // inside one array.
                UInt64 toCopy = Math.Min(block - (startPtr % block), remaining);
                Buffer.BlockCopy(array, (int)(startPtr - start), arrays[(int)(startPtr / block)], (int)(startPtr % block), (int)toCopy);
                startPtr += toCopy;
                remaining -= toCopy;
            }
        }

        public void readBuffer(BinaryReader br,UInt64 start, UInt64 size)
        {
            UInt64 startPtr = start;
            UInt64 remaining = size;
            while (remaining != 0)
            {
                UInt64 toCopy = Math.Min(block - (startPtr % block), remaining);
                // BinaryReader.Read may return fewer bytes than asked; the count it returns is not
                // checked here.
                br.Read(arrays[(int)(startPtr / block)], (int)(startPtr % block), (int)toCopy);
                startPtr += toCopy;
                remaining -= toCopy;
            }
        }

        public byte getValue(UInt64 index)
        {
            return arrays[(int)(index / block)][index % block];
        }

        public void setValue(UInt64 index,byte value)
        {
            arrays[(int)(index / block)][index % block] = value;
        }


        public byte this[UInt64 index]
        {
            get { return getValue(index); }
            set { setValue(index, value); }
        }

    }
}
