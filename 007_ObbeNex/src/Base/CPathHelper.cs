/*
 * Normalises path text to the running platform's separator, and adds or removes one trailing
 * separator, for both string and StringBuilder paths. It also wraps MFFSDirectory listings so that
 * a listing which throws yields an empty sequence. On Android and iOS the separator is '/', and on
 * every other platform it is '\\'; the opposite character counts as foreign and is replaced. The
 * append and remove helpers normalise first, so their trailing-character check only ever sees the
 * platform separator.
 */
using ObbeNex.AcrIOReplacement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    public static class CPathHelper
    {
        /// <summary>
        /// Separator for the running platform; m_OtherTrenner always returns the opposite
        /// character, and this pair drives every replacement below.
        /// </summary>
        static public char m_DirectoryTrenner
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                    return '/';
                return '\\';
            }
        }
        static public char m_OtherTrenner
        {
            get
            {
                if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                    return '\\';
                return '/';
            }
        }
        static public void NormiereDir(ref string Dir)
        {
            // Every foreign separator is replaced; for example, on Android "a\\b" becomes "a/b".
            Dir = Dir.Replace(m_OtherTrenner, m_DirectoryTrenner);
        }

        static public void NormiereDir(StringBuilder Dir)
        {
            Dir.Replace(m_OtherTrenner, m_DirectoryTrenner);
        }

        static public void AnhaengenDirEnde(ref string Dir)
        {
            NormiereDir(ref Dir);
            // An empty path stays empty rather than becoming a lone separator.
            if (Dir.Length > 0)
            {
                char c = Dir[Dir.Length - 1];
                if (c != m_DirectoryTrenner)
                    Dir += m_DirectoryTrenner;
            }
        }
        static public void AnhaengenDirEnde(StringBuilder Dir)
        {
            NormiereDir(Dir);
            if (Dir.Length > 0)
            {
                char c = Dir[Dir.Length - 1];
                if (c != m_DirectoryTrenner)
                    Dir.Append(m_DirectoryTrenner);
            }
        }
        /// <summary>
        /// Removes at most one separator, so "x//" becomes "x/" after one call.
        /// </summary>
        static public void EntferneDirEnde(ref string Dir)
        {
            NormiereDir(ref Dir);
            if (Dir.Length > 0)
            {
                char c = Dir[Dir.Length - 1];
                if (c == m_DirectoryTrenner)
                    Dir = Dir.Remove(Dir.Length - 1);
            }
        }
        static public void EntferneDirEnde(StringBuilder Dir)
        {
            NormiereDir(Dir);
            if (Dir.Length > 0)
            {
                char c = Dir[Dir.Length - 1];
                if (c == m_DirectoryTrenner)
                    Dir.Remove(Dir.Length - 1, 1);
            }
        }
        static public IEnumerable<MFFSFile> GetFilesNow(MFFSDirectory folder)
        {
            try
            {
                // Any exception from the listing is swallowed and an empty list is returned, so a
                // caller sees a failing folder the same way as an empty one.
                return folder.GetFiles(null);
            }
            catch (Exception exp)
            {
                String sSt = exp.Message;
            }
            return new List<MFFSFile>();
        }

        static public IEnumerable<MFFSDirectory> GetDirectoriesNow(MFFSDirectory folder)
        {
            try
            {
                return folder.GetDirectories(null);
            }
            catch (Exception exp)
            {
                String sSt = exp.Message;
            }
            return new List<MFFSDirectory>();
        }
    }
}
