/*
 * Static helpers for the client: building folder paths, reversibly scrambling strings, rewriting
 * feed URLs to and from the caching relay, case-insensitive replacement, and small file,
 * directory, registry and process calls. The relay pair work together: UrlWithMyRssCache adds a
 * host-and-id prefix, and UrlWithoutMyRssCache removes it again. Most file and process helpers
 * catch every exception and report failure as false, null or an empty string rather than throwing.
 * Path helpers assume Windows-style backslash separators.
 */
using System;
using System.Net;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using BeldeRia.NI3.Pocket.Objects;
using Microsoft.Win32;

namespace BeldeRia.NI3.Pocket.Client
{
    public sealed class Helper
    {
        /// <summary>
        /// An empty string has no characters to reject, so it returns true. char.IsNumber accepts
        /// any Unicode numeric character, not only the digits 0 to 9.
        /// </summary>
        public static bool IsNumber(string input)
        {
            foreach (char c in input)
            {
                if (!char.IsNumber(c))
                    return false;
            }

            return true;
        }
        public static string GetUserApplicationDataPath()
        {
            // Despite the name, this is the user's Personal (My Documents) folder, with a trailing
            // backslash.
            string strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\";
            return strPath;
        }
        public static string GetApplicationStartupPath()
        {
            string strPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            // Cuts the path after the last backslash. If there is none, LastIndexOf gives -1 and
            // the result is "".
            strPath = strPath.Substring(0, strPath.LastIndexOf("\\")+1);
            return strPath;
        }

        public static string GetProductApplicationDataPath()
        {
            // Example: the Personal folder plus PRODUCT_NAME plus a backslash, giving a
            // per-product folder inside it.
            string strPath = GetUserApplicationDataPath() + Logic.Settings.PRODUCT_NAME + "\\";
            return strPath;
        }

        /// <summary>
        /// Each character is shifted by +21 at even indexes and +75 at odd ones. The results are
        /// put before and after the text built so far in turn, so the first character ends up in
        /// the middle.
        /// </summary>
        public static string EncryptString(string toEncrypt)
        {
            // Starts by prepending, so even-index characters go to the front and odd-index ones go
            // to the end. Example "abcd" gives a', then a'b', then c'a'b', then c'a'b'd', where
            // each primed character has been shifted.
            bool encryptUp = true;
            string result = "";
            int tempInt;
            for (int i = 0; i < toEncrypt.Length; i++)
            {
                tempInt = toEncrypt[i];
                if ((i % 2) == 1)
                {
                    tempInt += 75;
                }
                else
                {
                    tempInt += 21;
                }

                if (encryptUp)
                {
                    result = ((char)tempInt).ToString() + result;
                    encryptUp = false;
                }
                else
                {
                    result += ((char)tempInt).ToString();
                    encryptUp = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Undoes EncryptString. For "c'a'b'd'" the length is 4, so it starts at index 1 and reads
        /// indexes 1, 2, 0, 3. This gives a', b', c', d', which unshift to "abcd".
        /// </summary>
        public static string DecryptString(string toDecrypt)
        {
            // False here means the first move after reading the middle goes one step to the right.
            bool encryptUp = false;
            string result = "";
            int tempInt;
            int strLen = toDecrypt.Length;

            // Starts from the middle character, which is the last one prepended, then moves
            // outward: i, i+1, i-1, i+2 and so on.
            int i = (strLen / 2) + (strLen % 2) - 1;
            int i2 = i;

            int k = 0;
            for (int j = 0; j < strLen; j++)
            {
                tempInt = toDecrypt[i2];
                // j is the position in the original text, so its parity picks the same shift that
                // EncryptString used at index j.
                if ((j % 2) == 1)
                {
                    tempInt -= 75;
                }
                else
                {
                    tempInt -= 21;
                }
                if (encryptUp)
                {
                    i2 = i - k;
                    encryptUp = false;
                }
                else
                {
                    k++;
                    i2 = i + k;
                    encryptUp = true;
                }
                result += ((char)tempInt).ToString();
            }
            return result;
        }

        public static string VerifyHttpUrl(string url)
        {
            string proto = "";
            if (url.Length > 7)
            {
                proto = url.Substring(0, 7);
                if (proto.ToLower() != "http://" && !url.ToLower().StartsWith("https://"))
                {
                    url = "http://" + url;
                }
            }

            return url;
        }
        public static string UrlWithMyRssCache(string url)
        {
            //Replace "http://" with "http://{cache host}/id{guid}/"
            string cachePrefix = "http://" + Logic.Settings.MY_RSSCACHE_URL + "/id" + Logic.Settings.Guid + "/";
            url = url.Replace("http://", cachePrefix);
            return url;
        }
        public static string UrlWithoutMyRssCache(string url)
        {
            url = Helper.VerifyHttpUrl(url);
            string lowerUrl = url.ToLower();
            
            string cacheIdPrefix = "http://" + Logic.Settings.MY_RSSCACHE_URL + "/id";
            string cachePrefix = "http://" + Logic.Settings.MY_RSSCACHE_URL + "/";
            // The id form is tested first because the plain cache prefix is also a prefix of every
            // id URL. Testing in the other order would leave the id segment in the result.
            if (lowerUrl.IndexOf(cacheIdPrefix) == 0)
            {
                // The 33 skipped characters are a 32-character Guid plus the "/" after it,
                // matching GenerateUniqueGuid's form with the dashes removed.
                url = "http://" + url.Substring(cacheIdPrefix.Length + 33);
            }
            else if (lowerUrl.IndexOf(cachePrefix) == 0)
            {
                // A relay URL without the id segment only loses the host part.
                url = "http://" + url.Substring(cachePrefix.Length);
            }

            return url;
        }

        public static string GenerateUniqueGuid()
        {
            // Removing the dashes leaves 32 hexadecimal characters, the length
            // UrlWithoutMyRssCache skips.
            return System.Guid.NewGuid().ToString().Replace("-", "");
        }

        public static void BrowserDefaultOpenUrl(string url)
        {
            // The URL is handed to the shell, which opens it with the program registered for it.
            System.Diagnostics.Process.Start(url, null);
        }

        public static string InsensitiveCaseReplace(string expression, string oldValue, string newValue)
        {
            string result = "";
            // Builds a pattern such as "[aA][bB]". Regex metacharacters in oldValue are not
            // escaped, so they keep their regex meaning.
            oldValue = GetCaseInsensitiveSearch(oldValue);
            // newValue is also read as a regex replacement pattern, so sequences such as "$1" are
            // substituted rather than inserted literally.
            result = Regex.Replace(expression, oldValue, newValue);
            return result;
        }
        private static string GetCaseInsensitiveSearch(string search)
        {
            string result = "";
            for (int i = 0; i < search.Length; i++)
            {
                char original = search[i];
                char lowerCase = char.ToLower(original);
                char upperCase = char.ToUpper(original);
                // Characters with no case, such as digits or punctuation, are copied as is.
                // Example: "a1" becomes "[aA]1".
                if (upperCase == lowerCase) result += original;
                else result += "[" + lowerCase + upperCase + "]";
            }
            return result;
        }

        public static bool CheckFileExtension(string file, string extension)
        {
            bool result = false;
            // Callers pass the extension without its dot. Example: "Feed.XML" with "xml" compares
            // the last four characters ".XML" with ".xml" and returns true.
            extension = "." + extension;
            // The comparison ignores case. A name that is only the extension, such as ".txt", is
            // rejected.
            if ((file.Length > extension.Length) && (file.ToLower().Substring(file.Length - extension.Length) == extension.ToLower()))
            {
                result = true;
            }
            return result;
        }

        public static WebProxy GetProxyObject()
        {
            WebProxy result = new WebProxy();
            // The Uri constructor throws if the address and port do not form a valid URI, and this
            // method does not catch that.
            result.Address = new Uri("http://" + Logic.Settings.ProxyAddress + ":" + Logic.Settings.ProxyPort);
            result.Credentials = new NetworkCredential(Logic.Settings.ProxyUser, Logic.Settings.ProxyPassword);

            return result;
        }

        public static bool ReadTextFile(string fileName, out string content)
        {
            content = "";
            try
            {
                // Encoding.Default is the system's default code page. Line breaks of any kind come
                // back as "\n".
                System.IO.StreamReader sr = new System.IO.StreamReader(fileName, System.Text.Encoding.Default);
                while (true)
                {
                    // Always adds "\n" after each line, including the last. An empty file gives
                    // "\n".
                    content += sr.ReadLine() + '\n';
                    if (sr.Peek() == -1) break;
                }
                sr.Close();
            }
            catch
            {
                // On failure content may already hold the lines read before the error.
                return false;
            }
            return true;
        }
        public static bool SaveTextFile(string fileName, string content, bool append)
        {
            try
            {
                // With append false, an existing file is overwritten. With append true, content is
                // added at its end. The file is created if missing in both cases.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, append, System.Text.Encoding.Default);
                sw.Write(content);
                sw.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static string GetDefaultBrowserFilePath()
        {
            string result = string.Empty;
            RegistryKey key = null;

            try
            {
              // Reads the default value of the HTTP open command. Any failure, including a missing
              // key, ends in the catch and returns "".
              key = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command",false);
              
              //trim off quotes
              result = key.GetValue(null).ToString().ToLower().Replace("\"", "");
              if (!result.EndsWith("exe"))
              {
                //get rid of everything after the ".exe"
                result = result.Substring(0, result.LastIndexOf(".exe") + 4);
              }
            }
            catch
            {
                result = "";
            }
            finally
            {
                if (key != null) key.Close();
            }
            return result;
        }

        public static string[] GetSubDirectoryList(string directory)
        {
            string[] result = null;

            try
            {
                // On failure the result is null, not an empty array, so callers must check for
                // null.
                result = System.IO.Directory.GetDirectories(directory);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        public static bool CreateDirectory(string path)
        {
            bool result = false;
            try
            {
                // An existing directory also counts as success.
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                result = true;
            }
            catch { }
            return result;
        }

        public static bool ExecuteFile(string file)
        {
            bool result = false;
            try
            {
                if (!System.IO.File.Exists(file))
                {
                    // The throw only leads into the catch below, so a missing file returns false
                    // like a failed start.
                    throw new Exception("Error while trying to ExecuteFile: file doesn't exist.");
                }
                System.Diagnostics.Process.Start(file, null);
                result = true;
            }
            catch { }
            return result;
        }

        public static string GetFileNameFromFullUrl(string url)
        {
            string result = "";
            try
            {
                int lastSlash = url.LastIndexOf('/');
                // A slash at index 0 also gives "", not the rest of the string.
                if (lastSlash > 0)
                {
                    result = url.Substring(lastSlash+1);
                }
            }
            catch
            {
                result = "";
            }
            return result;
        }

        public static string VerifyDirPath(string path)
        {
            if (path.Length > 0)
            {
                // Either slash counts as a trailing separator. An empty path stays empty instead
                // of becoming "\".
                if ((path.Substring(path.Length - 1) != "\\")
                    && (path.Substring(path.Length - 1) != "/"))
                {
                    path += "\\";
                }
            }

            return path;
        }
        public static string VerifyDirPathNoTrailing(string path)
        {
            if (path.Length > 0)
            {
                if ((path.Substring(path.Length - 1) == "\\") ||
                    (path.Substring(path.Length - 1) == "/"))
                {
                    // Only one trailing separator is removed, so "a\\" becomes "a\".
                    path = path.Substring(0, path.Length - 1);
                }
            }
            return path;
        }
        public static string VerifyDirIllegalChars(string path)
        {

            if (path.Length > 0)
            {
                // Separators are removed too, so the result is meant as a single folder name.
                // Example: "a/b:c" becomes "abc".
                path = path.Replace("\\", "");
                path = path.Replace("/", "");
                path = path.Replace(":", "");
                path = path.Replace("?", "");
                path = path.Replace("\"", "");
                path = path.Replace("<", "");
                path = path.Replace(">", "");
                path = path.Replace("|", "");
            }

            return path;
        }

    }
}
