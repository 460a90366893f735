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
                UInt64 chunkSize = Math.Min(block, remaining);
                arrays.Add(new byte[chunkSize]);
                remaining -= chunkSize;
            }
        }

        public void resize(UInt64 size)
        {
            // Rounds up, so any partial last chunk counts as a whole chunk. Chunks are added or
            // removed to reach that count, and each kept chunk is resized in the list to its share
            // of size: a full block, or the rest in the last one.
            UInt64 newCount = (UInt64)Math.Ceiling(size / (block * 1.0));
            while ((UInt64)arrays.Count < newCount)
                arrays.Add(new byte[0]);
            arrays.RemoveRange((int)newCount, arrays.Count - (int)newCount);
            for (int i = 0; i < arrays.Count; i++)
            {
                byte[] chunk = arrays[i];
                Array.Resize(ref chunk, (int)Math.Min(block, size - (UInt64)i * block));
                arrays[i] = chunk;
            }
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
                // BinaryReader.Read may return fewer bytes than asked, so the position moves on by
                // the count it returns and the rest is read on the next pass, until the stream ends.
                UInt64 got = (UInt64)br.Read(arrays[(int)(startPtr / block)], (int)(startPtr % block), (int)toCopy);
                if (got == 0)
                    break;
                startPtr += got;
                remaining -= got;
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
