using System;
using System.IO;

namespace eDrawingsX64Helper
{

    class CFileTools
    {
        readonly char[] m_czReservedCharacters = { '\\', '/', ':', '*', '?', '<', '>', '|', '"' };

        /// <summary>
        /// Cap on the whole path: directory, separator, name, suffix and extension.
        /// </summary>
        const int m_nMaxPathLen = 218;

        public string ClearFileName(string sSrcPath)
        {
            string sName = sSrcPath;
            foreach (char ch in m_czReservedCharacters)
                sName = sName.Replace(ch, '_') ;
            return sName;
        }

        public string GetFileExt(string sSrcPath)
        {
            // The result keeps its leading dot, so "a.dwg" gives ".dwg". A path with no dot makes
            // Substring throw.
            return sSrcPath.Substring(sSrcPath.LastIndexOf("."));
        }

        public string GetFileNameExt(string sSrcPath)
        {
            return sSrcPath.Substring(sSrcPath.LastIndexOf(@"\") + 1);
        }

        public string GetFileName(string sSrcPath)
        {
            string sFileNameExt = GetFileNameExt(sSrcPath);
            // "C:\d\part.v2.dwg" gives "part.v2", since only the last dot is cut.
            return sFileNameExt.Substring(0, sFileNameExt.LastIndexOf("."));
        }

        public string GetFileDirectory(string sSrcPath)
        {
            string s = sSrcPath.ToLower();
            if (s.Length > "file:///".Length && s.Substring(0, "file:///".Length) == "file:///")
                s = sSrcPath.Substring("file:///".Length );
            s = s.Replace("/", @"\");
            int n = s.LastIndexOf(@"\");
            // With no backslash, or only one at index 0, the whole string comes back.
            return (n <= 0 ? s : s.Substring(0, n));

        }

        public bool IsFileExists(string sSrcPath)
        {
            return File.Exists(sSrcPath);
        }

        /// <summary>
        /// Returns a path that does not exist yet. If the name is taken, " (1)", " (2)" and so on
        /// go before the extension, and the name is cut so the whole path stays within
        /// m_nMaxPathLen. For example, with "C:\out" and ".pdf" the name may have 218-(6+1+4)=207
        /// chars, or 203 with " (1)". If not even one char of the name fits, the result is "".
        /// </summary>
        public string CreateUniqueFileName(string sSrcPath)
        {
            string sDir = GetFileDirectory(sSrcPath);
            string sExt = GetFileExt(sSrcPath);
            string sName = GetFileName(sSrcPath);

            //Максимальная длина имени без расширения и без пути
            int nMaxNameLen = m_nMaxPathLen - (sDir.Length + 1 + sExt.Length );
            //Если длина пути, без имени, больше m_nMaxPathLen - то эта ошибка не обязательно в данном классе должна обрабаываться.
            if (nMaxNameLen < 1)
                return "";

            string sPath = Path.Combine(sDir, sName.Substring(0, Math.Min(sName.Length, nMaxNameLen)) + sExt);
            int nSuffixN = 1;
            while (IsFileExists(sPath))
            {
                string sSuffix = " (" + nSuffixN.ToString() + ")";
                nMaxNameLen = m_nMaxPathLen - (sDir.Length + 1 + sSuffix.Length + sExt.Length );
                if (nMaxNameLen < 1)
                    return "";
                sPath = Path.Combine(sDir, sName.Substring(0, Math.Min(sName.Length, nMaxNameLen)) + sSuffix + sExt);
                nSuffixN++;
                
            }
            return sPath; 
        }

        public bool DeleteFile(string sPath)
        {
            // A missing file counts as deleted. Any exception gives false.
            if (!IsFileExists(sPath))
                return true;
            try
            {
                File.Delete(sPath);
                return true;
            }
            catch
            {
            }
            return false;
        }

        public bool CopyFile(string sSrcPath, string sDstPath)
        {
            if (!IsFileExists(sSrcPath))
                return false;
            // The target is cleared first because File.Copy without overwrite throws when the
            // target exists.
            if (!DeleteFile(sDstPath))
                return false;
            try
            {
                File.Copy(sSrcPath, sDstPath);
                return true;
            }
            catch
            {
            }
            return false;
        }

        public bool MoveFile(string sSrcPath, string sDstPath)
        {
            // Copies, then deletes the source. If the delete fails this returns false, yet the
            // copy stays at the destination.
            return CopyFile(sSrcPath, sDstPath) && DeleteFile(sSrcPath);
        }

    };
};
