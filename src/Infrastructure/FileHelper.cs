/*
 * Copies a file or stream in 81,920-byte chunks and passes the running byte total to a callback
 * after each write, checking for cancellation between steps.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator.Infrastructure
{
    public static class FileHelper
    {
        public static async Task CopyAsync(
            string sourceFileName,
            string destinationFileName,
            bool overwrite,
            Action<long> progress,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using var source = System.IO.File.Open(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            cancellationToken.ThrowIfCancellationRequested();
            // Without overwrite, CreateNew fails if the destination already exists, while Create
            // truncates an existing file.
            using var destination = System.IO.File.Open(destinationFileName, overwrite ? FileMode.Create : FileMode.CreateNew);
            cancellationToken.ThrowIfCancellationRequested();
            await source.CopyToAsync(destination, progress, cancellationToken);
        }
        
        public static async Task CopyToAsync(
            this Stream source,
            Stream destination,
            Action<long> progress,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var bufferSize = 81920;
            var buffer = new byte[bufferSize];
            var bytesRead = 0;
            var totalBytesCopied = 0L;

            // ReadAsync returns 0 at end of stream, so an empty source writes nothing and never
            // calls progress.
            while ((bytesRead = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
            {
                await destination.WriteAsync(buffer, 0, bytesRead, cancellationToken).ConfigureAwait(false);
                totalBytesCopied += bytesRead;
                // The callback gets the cumulative count, so two full chunks report 81920 and then
                // 163840.
                progress?.Invoke(totalBytesCopied);
            }
        }
    }
}
