/*
 * Downloads one file from a URL into a local folder and reports progress to subscribers through a
 * shared static delegate. Add and Remove change that delegate without locks, and DownloadFile
 * reads it again before each event, so a handler added mid-download gets the later events. The
 * target path is resolved and checked before any request is sent. The whole body is buffered in
 * memory and then written to disk in one go, and any exception becomes a false result.
 */
using System;
using System.IO;
using System.Threading;
using System.Net;

namespace WebDownload
{
    internal class WebDownloader
    {

        /// <summary>
        /// Combines the handler with a snapshot of the field, then swaps the result in only if the
        /// field still holds that snapshot. If another thread changed it in between, the loop
        /// retries, so no subscription is lost.
        /// </summary>
        public static void AddBytesDownloadedHandler(WebDownload.BytesDownloadedEventHandler e)
        {
            WebDownload.BytesDownloadedEventHandler bytesDownloadedEventHandler = WebDownloader.bytesDownloaded;
            WebDownload.BytesDownloadedEventHandler previousHandler;
            do
            {
                previousHandler = bytesDownloadedEventHandler;
                WebDownload.BytesDownloadedEventHandler value = (WebDownload.BytesDownloadedEventHandler)Delegate.Combine(previousHandler, e);
                bytesDownloadedEventHandler = Interlocked.CompareExchange<WebDownload.BytesDownloadedEventHandler>(ref WebDownloader.bytesDownloaded, value, previousHandler);
            }
            while (bytesDownloadedEventHandler != previousHandler);
        }

        /// <summary>
        /// Uses the same compare-and-swap loop as Add. Removing a handler that is not subscribed
        /// leaves the list unchanged.
        /// </summary>
        public static void RemoveBytesDownloadedHandler(WebDownload.BytesDownloadedEventHandler e)
        {
            WebDownload.BytesDownloadedEventHandler bytesDownloadedEventHandler = WebDownloader.bytesDownloaded;
            WebDownload.BytesDownloadedEventHandler previousHandler;
            do
            {
                previousHandler = bytesDownloadedEventHandler;
                WebDownload.BytesDownloadedEventHandler value = (WebDownload.BytesDownloadedEventHandler)Delegate.Remove(previousHandler, e);
                bytesDownloadedEventHandler = Interlocked.CompareExchange<WebDownload.BytesDownloadedEventHandler>(ref WebDownloader.bytesDownloaded, value, previousHandler);
            }
            while (bytesDownloadedEventHandler != previousHandler);
        }

        /// <summary>
        /// Null while there are no subscribers.
        /// </summary>
        private static WebDownload.BytesDownloadedEventHandler bytesDownloaded;

        /// <summary>
        /// Example: folder "dl/" and name "../x" resolve to the parent folder's x, which does not
        /// start with the folder's own path, so this throws.
        /// </summary>
        private static string GetTargetFilePath(string targetFolderPath, string file_name)
        {
            string prefix = Path.GetFullPath(string.IsNullOrEmpty(targetFolderPath) ? "." + Path.DirectorySeparatorChar : targetFolderPath);
            // With no trailing separator, the parent of the folder becomes the allowed base.
            string baseDir = prefix.EndsWith(Path.DirectorySeparatorChar.ToString()) ? prefix : Path.GetDirectoryName(prefix) + Path.DirectorySeparatorChar;
            // The folder and the name are joined with no separator added, so "dl" plus "a.txt"
            // gives "dla.txt".
            string fullPath = Path.GetFullPath(targetFolderPath + file_name);
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("The file name points outside the target folder.");
            }
            return fullPath;
        }

        public static bool DownloadFile(string url, string file_name, string targetFolderPath)
        {
            try
            {
                string targetFilePath = WebDownloader.GetTargetFilePath(targetFolderPath, file_name);
                // The request URL is also a plain concatenation of the base URL and the file name.
                WebResponse response = WebRequest.Create(url + file_name).GetResponse();
                Stream responseStream = response.GetResponseStream();
                byte[] buffer = new byte[1024];
                // When the response has no length, ContentLength is -1, so total is reported as
                // -1.
                int contentLength = (int)response.ContentLength;
                WebDownload.ByteArgsEventArgs byteArgsEventArgs = new WebDownload.ByteArgsEventArgs();
                byteArgsEventArgs.downloaded = 0;
                byteArgsEventArgs.total = contentLength;
                // The field is copied to a local first, so a concurrent Remove cannot set it to
                // null between the check and the call.
                WebDownload.BytesDownloadedEventHandler bytesDownloadedEventHandler = WebDownloader.bytesDownloaded;
                if (bytesDownloadedEventHandler != null)
                {
                    bytesDownloadedEventHandler(byteArgsEventArgs);
                }
                MemoryStream memoryStream = new MemoryStream();
                for (; ; )
                {
                    // Read returns 0 only at the end of the stream, which ends the loop.
                    int bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead == 0)
                    {
                        break;
                    }
                    memoryStream.Write(buffer, 0, bytesRead);
                    // The running total of bytes read. The same args object is reused for every
                    // event.
                    byteArgsEventArgs.downloaded += bytesRead;
                    byteArgsEventArgs.total = contentLength;
                    bytesDownloadedEventHandler = WebDownloader.bytesDownloaded;
                    if (bytesDownloadedEventHandler != null)
                    {
                        bytesDownloadedEventHandler(byteArgsEventArgs);
                    }
                }
                // The final event sets downloaded to the reported length, not to the count of
                // bytes actually read.
                byteArgsEventArgs.downloaded = contentLength;
                byteArgsEventArgs.total = contentLength;
                bytesDownloadedEventHandler = WebDownloader.bytesDownloaded;
                if (bytesDownloadedEventHandler != null)
                {
                    bytesDownloadedEventHandler(byteArgsEventArgs);
                }
                byte[] bytes = memoryStream.ToArray();
                responseStream.Close();
                memoryStream.Close();
                // FileMode.Create replaces any existing file, and the file is touched only after
                // the whole body has arrived.
                FileStream fileStream = new FileStream(targetFilePath, FileMode.Create);
                fileStream.Write(bytes, 0, bytes.Length);
                fileStream.Close();
                return true;
            }
            catch (Exception)
            {
                // Any failure returns false, including the IOException from the path check.
                return false;
            }
        }
    }
}
