/*
 * Loads a native library as a data file, reads a fixed set of strings from its string table once
 * at construction, and exposes them through read-only properties. The constructor opens the
 * library and then calls LoadAllString, which fills each string field through GetString using the
 * ResID values. The library handle is the shared state: GetString needs it open, and Dispose or
 * the finalizer frees it and sets it to zero so a later release does nothing.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Microsoft.WelcomeCenter
{
    public sealed class NativeResourceManager : IDisposable
    {
        // member
        private IntPtr libraryHandle;

        // Corresponding the String ID
        private enum ResID
        {
            WCResBase         = 20736,
            title             = 20737,
            back              = 20738,
            view              = 20739,
            error             = 20740,
            errorWizard       = 20741,
            disabledPlugin    = 20742,
            enabledPlugin     = 20743,
        };

        /// <summary>
        /// Cached strings; each stays null when its resource ID is not found, because GetString
        /// returns null in that case.
        /// </summary>
        private string title;
        private string view;
        private string back;
        private string error;
        private string errorWizard;
        private string disabledPlugin;
        private string enabledPlugin;

        // Property name for string const
        public string DisabledPlugin
        {
            get { return disabledPlugin; }
        }

        public string EnabledPlugin
        {
            get { return enabledPlugin; }
        }

        public string Title
        {
            get { return title; }
        }

        public string View
        {
            get { return view; }
        }

        public string Back
        {
            get { return back; }
        }

        public string Error
        {
            get { return error; }
        }

        public string ErrorWizard
        {
            get { return errorWizard; }
        }


        public NativeResourceManager(string libraryName)
        {
            // Loading as a data file maps the module so its resources can be read without running
            // its code.
            libraryHandle = SafeNativeMethods.LoadLibraryExW(libraryName, IntPtr.Zero,
                                                    SafeNativeMethods.LOAD_LIBRARY_AS_DATAFILE);
            if (IntPtr.Zero == libraryHandle)
                throw new FileNotFoundException();

            // Runs only after the handle check has passed, so every lookup works against a loaded
            // module.
            LoadAllString();
        }

        ~NativeResourceManager()
        {
            Dispose(false);
        }

        public String GetString(int id)
        {
            // With a null buffer and a zero buffer length, the code treats the returned value as a
            // pointer to the string data inside the resource, not as a copy.
            IntPtr stringTableEntry =
                SafeNativeMethods.LoadStringW(libraryHandle, (UInt32)id, null, IntPtr.Zero);

            if (IntPtr.Zero == stringTableEntry)
                return null;

            // The 16-bit count stored just before the text is read from two bytes earlier; for
            // example, a stored count of 6 yields a 5-character string.
            IntPtr lengthFieldAddress = new IntPtr((Int64)stringTableEntry -
                                                            Marshal.SizeOf(typeof(UInt16)));

            // the actual string length is one fewer than the prefixed length value
            String s = Marshal.PtrToStringUni(stringTableEntry,
                                            (UInt16)Marshal.ReadInt16(lengthFieldAddress) - 1);

            GC.KeepAlive(this); // don't allow the finalizer to free the library under the covers!
            return s;
        }

        /// <summary>
        /// Overwrites all seven cached fields, so calling it again rereads them from the still-open
        /// library.
        /// </summary>
        public void LoadAllString()
        {
            title = GetString((int)ResID.title);
            view = GetString((int)ResID.view);
            back = GetString((int)ResID.back);
            error = GetString((int)ResID.error);
            errorWizard = GetString((int)ResID.errorWizard);
            disabledPlugin = GetString((int)ResID.disabledPlugin);
            enabledPlugin = GetString((int)ResID.enabledPlugin);
        }

        #region IDisposable Members
        private void Dispose(bool disposing)
        {
            // Both Dispose and the finalizer end up here, and the zero check means only the first
            // call frees the library.
            if (IntPtr.Zero != libraryHandle)
            {
                SafeNativeMethods.FreeLibrary(libraryHandle);
                GC.KeepAlive(this);  // don't allow the finalizer to free the library under the covers!

                libraryHandle = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit release the finalizer has nothing left to free, so it is skipped.
            GC.SuppressFinalize(this);            
        }
        #endregion

        /// <summary>
        /// Holds the P/Invoke declarations for coredll.dll, and its private constructor prevents
        /// instances of the class.
        /// </summary>
        private class SafeNativeMethods
        {
            internal const uint DONT_RESOLVE_DLL_REFERENCES = 0x00000001;
            internal const uint LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

            [DllImport("coredll.dll", CharSet=CharSet.Unicode, SetLastError=true)]
            internal static extern IntPtr LoadLibraryExW(string lpLibFileName, IntPtr hFile, uint dwFlags);

            [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern int FreeLibrary(IntPtr hLibModule);

            [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern IntPtr LoadStringW(IntPtr hInstance,
                                    uint uID, StringBuilder lpBuffer, IntPtr cchBufferMax);
            private SafeNativeMethods() 
            {
            }
        }
    }
}
