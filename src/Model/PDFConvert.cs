using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Sytemex.Converter.UI.Utils;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// Renders the first page of a PDF as a small cover picture through Ghostscript's gsdll32.dll,
    /// which lies beside the exe.
    /// </summary>
    public static class PDFConvert
    {
        private const string GhostscriptDll = "gsdll32.dll";

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_new_instance")]
        private static extern int CreateInstance(out IntPtr instance, IntPtr callerHandle);

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_init_with_args")]
        private static extern int InitWithArgs(IntPtr instance, int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] argv);

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_exit")]
        private static extern int Exit(IntPtr instance);

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_delete_instance")]
        private static extern void DeleteInstance(IntPtr instance);

        /// <summary>
        /// The first page of a .pdf as a picture; null for other files or on any failure, so the
        /// default cover shows.
        /// </summary>
        public static BitmapImage Convert(string fileName)
        {
            if (!string.Equals(Path.GetExtension(fileName), ".pdf", StringComparison.OrdinalIgnoreCase))
                return null;

            string picture = Path.GetTempFileName();
            try
            {
                IntPtr instance;
                if (CreateInstance(out instance, IntPtr.Zero) < 0)
                    return null;

                int result;
                try
                {
                    string[] args =
                    {
                        "gs", "-dNOPAUSE", "-dBATCH", "-dSAFER", "-dQUIET", "-sDEVICE=png16m",
                        "-dFirstPage=1", "-dLastPage=1", "-r24", "-sOutputFile=" + picture, fileName
                    };
                    result = InitWithArgs(instance, args.Length, args);
                    Exit(instance);
                }
                finally
                {
                    DeleteInstance(instance);
                }

                if (result < 0 || new FileInfo(picture).Length == 0)
                    return null;

                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(picture, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                Logger.WriteError("PDFConvert.Convert()", "Error while making the cover of " + fileName, ex);
                return null;
            }
            finally
            {
                File.Delete(picture);
            }
        }
    }

    public struct GhostScriptRevision
    {
        public string ProductInformation;
        public string CopyrightInformations;
        public int intRevision;
        public int intRevisionDate;
    }


    /// <summary>
    /// Holds text as IntPtr, so the strings must be marshalled out separately, and the field order
    /// defines the layout.
    /// </summary>
    struct GS_Revision
    {
        public IntPtr strProduct;
        public IntPtr strCopyright;
        public int intRevision;
        public int intRevisionDate;

    }

    public delegate int StdioCallBack(System.IntPtr handle, System.IntPtr strptr, int count);
}
