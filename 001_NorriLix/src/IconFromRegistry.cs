/*
 * Resolves and caches icons for file types and files through the Windows registry and shell32
 * native calls. GetIcon is the main path. It answers small icons from the shared Global.icons
 * image list when the extension is already there. Otherwise it finds a "path,index" string, either
 * the given file's first icon or the one GetFileTypeAndIcon reads from HKEY_CLASSES_ROOT, extracts
 * it with ExtractIconEx, and stores it with an overlay variant built by AddIconOverlay. ReturnIcon
 * reads images back from that list, and ExtractIconFromFile is a separate path that parses
 * "file,index" with getEmbeddedIconInfo.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using Microsoft.Win32;

namespace NorriLix
{
    class IconFromRegistry
    {
        [DllImport("shell32.dll", CharSet = CharSet.Ansi, SetLastError = true, EntryPoint = "ExtractIconA", ExactSpelling = true)]
        private static extern IntPtr ExtractIcon(int hInst, string lpszExeFileName, int nIconIndex);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern uint ExtractIconEx(
          string szFileName,
          int nIconIndex,
          IntPtr[] phiconLarge,
          IntPtr[] phiconSmall,
          uint nIcons);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Follows registry indirections to a DefaultIcon string and returns "" as soon as a step
        /// is missing. For ext ".txt", the default value of HKCR\.txt names a ProgID, and
        /// ProgID\DefaultIcon is read first. Only when that key is absent does the lookup go
        /// through ProgID\CLSID to CLSID\{id}\DefaultIcon, then to the Wow6432Node copy. Quotes are
        /// stripped, so a stored "\"app.exe\",1" comes back as app.exe,1, which GetIcon splits at
        /// the comma.
        /// </summary>
        public static string GetFileTypeAndIcon(string ext)
        {
            RegistryKey BaseKey;
            RegistryKey OpenMethod;

            BaseKey = Registry.ClassesRoot;
            OpenMethod = BaseKey.OpenSubKey(ext);

            if (OpenMethod == null)
                return "";
            else
            {
                // GetValue("") reads the key's default value; for an extension key that is the
                // ProgID used to build the next paths.
                object result = OpenMethod.GetValue("");

                if (result == null)
                    return "";

                RegistryKey DefKey = BaseKey.OpenSubKey(result.ToString() + "\\DefaultIcon");

                // A DefaultIcon key without a default value gives "".
                if (DefKey != null)
                  return Convert.ToString(DefKey.GetValue("")).Replace("\"", "");
                else
                {
                    RegistryKey ClsIdKey = BaseKey.OpenSubKey(result.ToString() + "\\CLSID");

                    if (ClsIdKey == null)
                        return "";
                    else
                    {
                        object result2 = ClsIdKey.GetValue("");

                        if (result2 == null)
                            return "";

                        DefKey = BaseKey.OpenSubKey("CLSID\\" + result2.ToString() + "\\DefaultIcon");

                        // Falls back to the 32-bit registry view's CLSID tree when the class is
                        // not found under the main one.
                        if (DefKey == null)
                            DefKey = BaseKey.OpenSubKey("Wow6432Node\\CLSID\\" + result2.ToString() + "\\DefaultIcon");

                        if (DefKey != null)
                            return Convert.ToString(DefKey.GetValue("")).Replace("\"", "");
                        else
                            return "";
                    }
                }
            }
        }

        /// <summary>
        /// ext is the cache key in Global.icons, and ile picks the plain or overlay variant on
        /// cache hits and fallbacks; a non-empty filePath overrides the registry lookup. Large
        /// icons are never read from or written to the cache, so each large request extracts again.
        /// </summary>
        public static Icon GetIcon(string ext, string filePath, bool isLarge = false, int ile = 0)
        {
            // An empty extension is looked up and cached under the key "paper" instead.
            if (ext == "")
                ext = "paper";

            // Because the cache is keyed only by ext, a second file with the same extension gets
            // the first file's cached small icon even when filePath differs.
            if (!isLarge &&
                Global.icons.Images.ContainsKey(ext))
            {
                return ReturnIcon(ext, ile);
            }

            // A given file path is always asked for its icon at index 0; only an empty path leaves
            // exactly ",0", which sends the lookup to the registry.
            string FilePathPlusIndex = filePath + ",0";

            if (FilePathPlusIndex == ",0")
                FilePathPlusIndex = GetFileTypeAndIcon(ext);

            // When the registry has no entry for the type, the "nofile" image is used.
            if (String.IsNullOrEmpty(FilePathPlusIndex))
                return ReturnIcon("nofile", ile);

            // A registry value without an index, such as app.exe, becomes app.exe,0.
            if (!FilePathPlusIndex.Contains(",") && FilePathPlusIndex != "")
                FilePathPlusIndex = FilePathPlusIndex + ",0";
            else if (!FilePathPlusIndex.Contains(","))
                return ReturnIcon("nofile", ile);

            string FilePath = FilePathPlusIndex.Split(new char[] { ',' })[0];
            // int.Parse accepts surrounding whitespace, so "shell32.dll, 23" yields 23; a
            // non-numeric part after the comma throws FormatException out of GetIcon.
            int IconIndex = int.Parse(FilePathPlusIndex.Split(new char[] { ',' })[1]);

            IntPtr[] phiconLarge = { IntPtr.Zero };
            IntPtr[] phiconSmall = { IntPtr.Zero };
            uint nIcons = 1;

            try
            {
                // ExtractIconEx fills one large and one small handle for the index; what follows
                // checks only the handle of the requested size, not the returned count.
                uint res = ExtractIconEx(FilePath, IconIndex, phiconLarge, phiconSmall, nIcons);

                if (isLarge && phiconLarge[0] == IntPtr.Zero)
                    return ReturnIcon("nofile", ile);

                if (!isLarge && phiconSmall[0] == IntPtr.Zero)
                    return ReturnIcon("nofile", ile);

                Icon returnIco = null;

                if (!isLarge)
                    returnIco = (Icon)Icon.FromHandle(phiconSmall[0]).Clone();
                else
                    returnIco = (Icon)Icon.FromHandle(phiconLarge[0]).Clone();


                if (!isLarge)
                {
                    // Only small icons are cached: under ext and, with the "WIELE" image drawn
                    // over them, under ext + ".2", which is the key ReturnIcon reads when ile is
                    // above 1.
                    Global.icons.Images.Add(ext, returnIco);
                    Bitmap app;

                    app = (Bitmap)Global.icons.Images["WIELE"];

                    // GetHicon creates a new native handle that the Bitmap does not release, hence
                    // the explicit DestroyIcon once the overlay copy exists.
                    IntPtr hWiele = app.GetHicon();
                    Global.icons.Images.Add(ext + ".2", AddIconOverlay(returnIco, 
                        Icon.FromHandle(hWiele)));
                    DestroyIcon(hWiele);
                }

                return returnIco;
            }
            finally
            {
                // Runs on every exit, including the early "nofile" returns, so neither extracted
                // handle outlives the call.
                foreach (IntPtr item in phiconSmall)
                {
                    if (item != IntPtr.Zero)
                        DestroyIcon(item);
                }

                foreach (IntPtr item in phiconLarge)
                {
                    if (item != IntPtr.Zero)
                        DestroyIcon(item);
                }
            }
        }

        /// <summary>
        /// Copies a cached image into a new Icon: ile 0 or 1 reads key ext, and ile 2 or more reads
        /// ext + ".2". The key must already be in Global.icons, and the temporary handle from
        /// GetHicon is destroyed in finally.
        /// </summary>
        private static Icon ReturnIcon(string ext, int ile)
        {
            IntPtr ptrInput = IntPtr.Zero;
            Icon returnIco = null;

            try
            {
                if (ile > 1)
                    ptrInput = ((Bitmap)Global.icons.Images[ext + ".2"]).GetHicon();
                else
                    ptrInput = ((Bitmap)Global.icons.Images[ext]).GetHicon();

                returnIco = (Icon)Icon.FromHandle(ptrInput).Clone();
            }
            finally
            {
                DestroyIcon(ptrInput);
            }

            return returnIco;
        }

        #region AddIconOverlay

        /// <summary>
        /// Draws the overlay on top of the main image into a 16x16 bitmap, so both are cut to that
        /// size at the origin. The returned icon is a copy; the drawing objects and the native
        /// handle are released here.
        /// </summary>
        public static Icon AddIconOverlay(Icon mainIcon, Icon overlayIcon)
        {
            Image i16 = mainIcon.ToBitmap();
            Image i32 = overlayIcon.ToBitmap();

            Bitmap oBitmap = new Bitmap(16, 16);

            Graphics graphics = Graphics.FromImage(oBitmap);
            graphics.DrawImage(i16, new Point(0, 0));
            graphics.DrawImage(i32, new Point(0, 0));
            graphics.Save();
            graphics.Dispose();
            i16.Dispose();
            i32.Dispose();

            // The bitmap passes through a native handle that is copied and then destroyed, so the
            // caller owns only a managed Icon.
            IntPtr hIcon = oBitmap.GetHicon();
            Icon returnIco = (Icon)Icon.FromHandle(hIcon).Clone();
            DestroyIcon(hIcon);
            oBitmap.Dispose();
            return returnIco;
        }

        #endregion

        #region ExtractIconFromFile

        /// <summary>
        /// Extracts the icon of the file at the index named in fileAndParam. Returns null when
        /// nothing is read.
        /// </summary>
        public static Icon ExtractIconFromFile(string fileAndParam, bool isLarge)
        {
            uint readIconCount = 0;
            IntPtr[] hDummy = new IntPtr[1] { IntPtr.Zero };
            IntPtr[] hIconEx = new IntPtr[1] { IntPtr.Zero };

            try
            {
                EmbeddedIconInfo embeddedIcon = getEmbeddedIconInfo(fileAndParam);

                // hIconEx receives the requested size and hDummy the other one, by swapping which
                // array fills the large and small parameters.
                if (isLarge)
                    readIconCount = ExtractIconEx(embeddedIcon.FileName, embeddedIcon.IconIndex, hIconEx, hDummy, 1);
                else
                    readIconCount = ExtractIconEx(embeddedIcon.FileName, embeddedIcon.IconIndex, hDummy, hIconEx, 1);

                // Both the count and the handle are checked; an index with no icon gives null
                // rather than an exception.
                if (readIconCount > 0 && hIconEx[0] != IntPtr.Zero)
                {
                    // Get first icon.
                    Icon extractedIcon = (Icon)Icon.FromHandle(hIconEx[0]).Clone();

                    return extractedIcon;
                }
                else // No icon read.
                    return null;
            }
            catch (Exception exc)
            {
                // Any failure, including a non-numeric index from getEmbeddedIconInfo, reaches the
                // caller wrapped in ApplicationException.
                throw new ApplicationException("Could not extract icon", exc);
            }
            finally
            {
                // Release resources.
                foreach (IntPtr ptr in hIconEx)
                    if (ptr != IntPtr.Zero)
                        DestroyIcon(ptr);

                // The size that was not requested is extracted too, so its handle must be
                // destroyed as well.
                foreach (IntPtr ptr in hDummy)
                    if (ptr != IntPtr.Zero)
                        DestroyIcon(ptr);
            }
        }

        // Separates filename and icon index from parameter "fileName, iconIndex", 
        // like "shelll32.dll, 23".
        protected static EmbeddedIconInfo getEmbeddedIconInfo(string fileAndParam)
        {
            EmbeddedIconInfo embeddedIcon = new EmbeddedIconInfo();

            // Null or empty input returns an EmbeddedIconInfo whose fields are not set here.
            if (String.IsNullOrEmpty(fileAndParam))
                return embeddedIcon;

            string fileName = String.Empty;

            // Icon index.
            int iconIndex = 0;

            string iconIndexString = String.Empty;

            int index = fileAndParam.IndexOf(",");

            // Requiring index > 0 keeps a leading comma as part of the file name, so ",5" is
            // passed whole as the file with index 0.
            if (index > 0)
            {
                fileName = fileAndParam.Substring(0, index);

                // Everything after the first comma is the index. "a.dll,1,2" gives "1,2" and makes
                // Int32.Parse throw, while "a.dll," leaves it empty and the index stays 0.
                iconIndexString = fileAndParam.Substring(index + 1);
            }
            else
            {
                fileName = fileAndParam;
            }

            if (!String.IsNullOrEmpty(iconIndexString))
            {
                iconIndex = Int32.Parse(iconIndexString);

                if (iconIndex < 0)
                    iconIndex = 0;    // Use zero if icon index invalid.
            }

            embeddedIcon.FileName = fileName;
            embeddedIcon.IconIndex = iconIndex;

            return embeddedIcon;
        }
        #endregion
    }
}
