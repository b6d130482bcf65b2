/*
 * Reads a whole stream into a byte array sized to its contents. Seekable streams are read from
 * position 0 and put back where they were afterwards, even if reading throws; other streams are
 * read from their current position. The buffer starts at 4096 bytes and doubles whenever it fills
 * and more data follows.
 */
using System;
using System.IO;

namespace SeguroApp.Infrastructure.Extensions
{
    public static class StreamExtension
    {
        public static byte[] ConvertToByteArray(this Stream stream)
        {
            long originalPosition = 0;

            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // When the buffer is exactly full, one extra byte is probed so a stream of
                    // exactly 4096 bytes ends without growing; a found byte is stored at the old
                    // length in the doubled buffer.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // Example: 5000 bytes fill 4096, the probed byte forces growth to 8192, the next
                // read adds 903, and the result is trimmed to 5000; exactly 4096 bytes returns the
                // read buffer itself.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }
    }
}
