using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// Plain HTTP GET of a version file or a resource, on the calling (worker) thread.
    /// </summary>
    public static class HttpDownloader
    {
        private const int TIMEOUT_MS = 10000;

        /// <summary>
        /// The text at url, or null; statusCode is the HTTP status, 0 when no server answered.
        /// </summary>
        public static string DownloadText(string url, out int statusCode)
        {
            statusCode = 0;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = TIMEOUT_MS;
                request.ReadWriteTimeout = TIMEOUT_MS;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    statusCode = (int)response.StatusCode;
                    return reader.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null)
                {
                    statusCode = (int)response.StatusCode;
                }
                return null;
            }
        }

        /// <summary>
        /// Saves the body at url to savePath through a ".tmp" file, reporting each block's byte
        /// count. False when the request fails or abort turns true.
        /// </summary>
        public static bool DownloadFile(string url, string savePath, Action<int> onBytes, Func<bool> abort)
        {
            string tmpPath = savePath + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = TIMEOUT_MS;
                request.ReadWriteTimeout = TIMEOUT_MS;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(tmpPath, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[16 * 1024];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (abort())
                        {
                            return false;
                        }
                        output.Write(buffer, 0, read);
                        onBytes(read);
                    }
                }
                if (File.Exists(savePath))
                {
                    File.Delete(savePath);
                }
                File.Move(tmpPath, savePath);
                return true;
            }
            catch (WebException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Lowercase hex md5 of a file's content.
        /// </summary>
        public static string FileMd5(string path)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                byte[] hash = md5.ComputeHash(stream);
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; ++i)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
