using System.IO;

namespace SRF.FileUtil
{
    public static class SRFileUtil
    {
        /// <summary>
        /// Wraps Directory.Delete, handling possible IOException issue
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteDirectory(string path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (IOException)
            {
                // One retry after yielding the rest of the time slice; a second IOException
                // reaches the caller.
                System.Threading.Thread.Sleep(0);
                Directory.Delete(path, true);
            }
        }


        /// <summary>
        /// Return a human readable representation of a byte count
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static string GetBytesReadable(long i)
        {
            // Sign prefix for negative values
            var sign = (i < 0 ? "-" : "");
            // Get absolute value
            var absolute_i = (i < 0 ? -i : i);
            // Determine the suffix and readable value
            string suffix;
            double readable;
            // The thresholds are 2^60, 2^50, 2^40, 2^30, 2^20 and 2^10 bytes. Each branch shifts
            // by ten bits less than its unit, and the divide by 1024 below supplies the last ten
            // bits, keeping up to three decimals.
            if (absolute_i >= 0x1000000000000000)
            {
                suffix = "EB";
                readable = (absolute_i >> 50);
            }
            else if (absolute_i >= 0x4000000000000)
            {
                suffix = "PB";
                readable = (absolute_i >> 40);
            }
            else if (absolute_i >= 0x10000000000)
            {
                suffix = "TB";
                readable = (absolute_i >> 30);
            }
            else if (absolute_i >= 0x40000000)
            {
                suffix = "GB";
                readable = (absolute_i >> 20);
            }
            else if (absolute_i >= 0x100000)
            {
                suffix = "MB";
                readable = (absolute_i >> 10);
            }
            else if (absolute_i >= 0x400)
            {
                suffix = "KB";
                readable = absolute_i;
            }
            else
            {
                return sign + absolute_i.ToString("0 B");
            }
            // Divide by 1024 to get fractional value
            readable = (readable / 1024);
            // Return formatted number with suffix
            return sign + readable.ToString("0.### ") + suffix;
        }
    }
}
