/*
 * Loads a PKCS#11 native library by path, using LoadLibrary and GetProcAddress on Windows and
 * dlopen and dlsym elsewhere, and turns each C_ function into a managed delegate by exported name
 * when it is needed. The constructor checks C_GetFunctionList and calls C_Initialize. Open and
 * Close track sessions in sessionList, and Dispose closes the tracked sessions before calling
 * C_Finalize and unloading the library. GetSlotIds, GetSlotInfo and Open throw
 * ObjectDisposedException once the module is disposed. Static helpers lay out CK_ULONG values,
 * attribute and mechanism records, booleans and byte arrays in unmanaged memory, sized by the
 * platform's C unsigned long, and the caller frees each block.
 */
namespace JALLELIX.Security.Cryptography.Pkcs11
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    internal class Pkcs11Module : IDisposable
    {
        /// <summary>
        /// PKCS#11 constants: the two session flags are ORed together in Open, and every native
        /// call's return value is compared with CKR_OK.
        /// </summary>
        private const int CKF_RW_SESSION = 0x02;
        private const int CKF_SERIAL_SESSION = 0x04;
        private const int CKR_OK = 0x00;
        /// <summary>
        /// Native handle from LoadLibrary or dlopen, used by every GetDelegate lookup; Dispose sets
        /// it back to zero after unloading.
        /// </summary>
        private IntPtr hModule;
        private bool isDisposed;
        /// <summary>
        /// Static map from delegate type to function name without the "C_" prefix, shared by all
        /// instances and filled on the first GetDelegate call.
        /// </summary>
        private static Dictionary<Type, string> functionList = new Dictionary<Type, string>();
        /// <summary>
        /// Sessions opened through this module: Open adds them, Close removes them only after
        /// C_CloseSession succeeds, and Dispose closes any left over.
        /// </summary>
        private List<Pkcs11Session> sessionList = new List<Pkcs11Session>();
        private static TraceSource general;

        /// <summary>
        /// Where kernel32 exists the library is loaded with LoadLibrary, elsewhere (Linux) with dlopen
        /// from libdl.
        /// </summary>
        private static readonly bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// The size of the platform's C unsigned long (CK_ULONG): 4 bytes on Windows, the pointer
        /// size elsewhere (8 bytes on 64-bit Linux).
        /// </summary>
        internal static readonly int ULongSize = isWindows ? 4 : IntPtr.Size;

        /// <summary>
        /// dlopen flag that resolves every undefined symbol at load time instead of on first use.
        /// </summary>
        private const int RTLD_NOW = 2;

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report the Windows failure code in the
        /// constructor, GetDelegate and Dispose.
        /// </summary>
        [DllImport("kernel32", EntryPoint="LoadLibrary", SetLastError=true)]
        private static extern IntPtr Win32LoadLibrary(string librayName);

        [DllImport("kernel32", EntryPoint="GetProcAddress", CharSet=CharSet.Ansi, SetLastError=true)]
        private static extern IntPtr Win32GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll", EntryPoint="FreeLibrary", SetLastError=true)]
        private static extern bool Win32FreeLibrary(IntPtr hModule);

        /// <summary>
        /// The dl functions come from libdl.so.2, so the non-Windows path needs that library at run
        /// time.
        /// </summary>
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string symbol);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        /// <summary>
        /// Both branches return IntPtr.Zero on failure, which the constructor tests.
        /// </summary>
        private static IntPtr LoadLibrary(string librayName)
        {
            return isWindows ? Win32LoadLibrary(librayName) : dlopen(librayName, RTLD_NOW);
        }

        private static IntPtr GetProcAddress(IntPtr hModule, string procedureName)
        {
            return isWindows ? Win32GetProcAddress(hModule, procedureName) : dlsym(hModule, procedureName);
        }

        /// <summary>
        /// dlclose returns 0 on success, so both branches give true when the library was released.
        /// </summary>
        private static bool FreeLibrary(IntPtr hModule)
        {
            return isWindows ? Win32FreeLibrary(hModule) : dlclose(hModule) == 0;
        }

        /// <summary>
        /// Throws ArgumentException for a null or empty path and InvalidPkcs11LibraryException when
        /// the library cannot be loaded or C_GetFunctionList is missing or yields no table. A
        /// nonzero C_Initialize result becomes Pkcs11Exception. The Start and Stop trace events
        /// bracket the whole sequence, even when it throws.
        /// </summary>
        public Pkcs11Module(string libraryFile)
        {
            if (string.IsNullOrEmpty(libraryFile))
            {
                throw new ArgumentException("libraryFile must have a value");
            }
            this.hModule = LoadLibrary(libraryFile);
            if (this.hModule == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                General.TraceEvent(TraceEventType.Error, 0x186a1, "'{0}' library failed to load with {1} HRESULT", new object[] { libraryFile, errorCode });
                throw new InvalidPkcs11LibraryException(string.Format(LocalizedStrings.LibraryNotLoad, libraryFile));
            }
            General.TraceEvent(TraceEventType.Start, 0x186a1, "'{0}' library loaded, module address {1}", new object[] { libraryFile, this.hModule });
            try
            {
                IntPtr ptr;
                // GetDelegate returns null when the symbol is absent, so the loaded library is
                // released before throwing.
                GetFunctionList functionList = this.GetDelegate<GetFunctionList>();
                if (functionList == null)
                {
                    FreeLibrary(this.hModule);
                    throw new InvalidPkcs11LibraryException(LocalizedStrings.GetFunctionListNotFound);
                }
                // The returned table pointer is only checked for zero; functions are still
                // resolved by exported name through GetDelegate.
                functionList(out ptr);
                if (ptr == IntPtr.Zero)
                {
                    FreeLibrary(this.hModule);
                    throw new InvalidPkcs11LibraryException(LocalizedStrings.GetFunctionListReturnZero);
                }
                General.TraceEvent(TraceEventType.Information, 0x186a3);
                // IntPtr.Zero passes NULL init args to C_Initialize.
                int result = this.GetDelegate<Initialize>()(IntPtr.Zero);
                if (result != CKR_OK)
                {
                    throw new Pkcs11Exception(result);
                }
                General.TraceEvent(TraceEventType.Information, 0x186a4);
            }
            finally
            {
                General.TraceEvent(TraceEventType.Stop, 0x186a1);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// isDisposed is set only after every step succeeds, so if a session's disposal or
        /// C_Finalize throws, the module stays undisposed and a later call runs the sequence again.
        /// </summary>
        internal void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                General.TraceEvent(TraceEventType.Start, 0x186a9, "Module address {0}", new object[] { this.hModule });
                try
                {
                    // Iterates over a copy because Close removes entries from sessionList;
                    // enumerating the live list would throw if a session's disposal reached Close.
                    foreach (Pkcs11Session session in this.sessionList.ToArray())
                    {
                        session.Dispose(disposing);
                    }
                    // C_Finalize comes after the sessions are disposed and before the library is
                    // unloaded, since its delegate points into the library.
                    this.GetDelegate<Finalize>()(IntPtr.Zero);
                    // A failed unload only logs a warning; the handle is cleared and the module is
                    // still marked disposed.
                    if (FreeLibrary(this.hModule))
                    {
                        General.TraceEvent(TraceEventType.Information, 0x186a2);
                    }
                    else
                    {
                        int errorCode = Marshal.GetLastWin32Error();
                        General.TraceEvent(TraceEventType.Warning, 0x186a2, "Module address failed to free with {0} HRESULT", new object[] { errorCode });
                    }
                    this.hModule = IntPtr.Zero;
                    this.isDisposed = true;
                }
                finally
                {
                    General.TraceEvent(TraceEventType.Stop, 0x186a9);
                }
            }
        }

        /// <summary>
        /// Uses the PKCS#11 two-call pattern: the first C_GetSlotList call with a null buffer only
        /// reports the count, and the second fills the buffer. Passing false asks for all slots,
        /// with or without a token. With no slots an empty array is returned.
        /// </summary>
        public int[] GetSlotIds()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("Pkcs11Module");
            }
            General.TraceEvent(TraceEventType.Start, 0x186a5);
            try
            {
                IntPtr ptr;
                GetSlotList getSlotList = this.GetDelegate<GetSlotList>();
                IntPtr pulCount = IntPtr.Zero;
                // The result of this sizing call is not checked; only the count it writes is used.
                getSlotList(false, IntPtr.Zero, ref pulCount);
                if ((int)pulCount > 0)
                {
                    // The slot ids are CK_ULONGs, so the array is laid out in native memory.
                    ptr = Marshal.AllocHGlobal((int)pulCount * ULongSize);
                    try
                    {
                        int result = getSlotList(false, ptr, ref pulCount);
                        if (result != CKR_OK)
                        {
                            throw new Pkcs11Exception(result);
                        }
                        // The array is sized from the count written by the second call, which can
                        // be lower than the first.
                        int[] slotIds = new int[(int)pulCount];
                        for (int i = 0; i < slotIds.Length; i++)
                        {
                            slotIds[i] = ReadULong(ptr, i);
                        }
                        return slotIds;
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }
                }
                return new int[0];
            }
            finally
            {
                General.TraceEvent(TraceEventType.Stop, 0x186a5);
            }
        }

        public CK_SLOT_INFO GetSlotInfo(int slotId)
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("Pkcs11Module");
            }
            General.TraceEvent(TraceEventType.Start, 0x186a6, "Slot id {0}", new object[] { slotId });
            try
            {
                // Only slotDescription and flags are copied into the returned value; the
                // manufacturer and version bytes are not read.
                CK_SLOT_INFO ck_slot_info = new CK_SLOT_INFO();
                // Native CK_SLOT_INFO: slotDescription[64], manufacturerID[32], then the CK_ULONG
                // flags and two 2-byte versions; 128 bytes hold it on every platform.
                IntPtr pInfo = Marshal.AllocHGlobal(128);
                try
                {
                    int result = this.GetDelegate<GetSlotInfo>()((IntPtr)slotId, pInfo);
                    if (result != CKR_OK)
                    {
                        throw new Pkcs11Exception(result);
                    }
                    byte[] description = new byte[64];
                    Marshal.Copy(pInfo, description, 0, description.Length);
                    // PKCS#11 pads text fields with blanks, so trailing spaces (and any NULs) are
                    // trimmed after decoding the 64 bytes as UTF-8.
                    ck_slot_info.slotDescription = System.Text.Encoding.UTF8.GetString(description).TrimEnd(' ', '\0');
                    // flags start at offset 96, after the 64-byte description and the 32-byte
                    // manufacturer id.
                    ck_slot_info.flags = ReadULong(pInfo + 96, 0);
                }
                finally
                {
                    Marshal.FreeHGlobal(pInfo);
                }
                return ck_slot_info;
            }
            finally
            {
                General.TraceEvent(TraceEventType.Stop, 0x186a6);
            }
        }

        public IEnumerable<Pkcs11Session> Sessions
        {
            get
            {
                // Returns the list object itself, so callers see later Open and Close changes.
                return this.sessionList;
            }
        }

        public int SessionCount
        {
            get
            {
                return this.sessionList.Count;
            }
        }

        /// <summary>
        /// Created on first use and shared by all instances; every trace event in this class goes
        /// through it.
        /// </summary>
        internal static TraceSource General
        {
            get
            {
                if (general == null)
                {
                    general = new TraceSource("JALLELIX.Security.Cryptography.Pkcs11");
                }
                return general;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return this.isDisposed;
            }
        }

        /// <summary>
        /// Throws Pkcs11Exception when C_OpenSession fails; only a successfully opened session is
        /// wrapped and added to sessionList.
        /// </summary>
        public Pkcs11Session Open(int slotId)
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("Pkcs11Module");
            }
            IntPtr phSession = IntPtr.Zero;
            General.TraceEvent(TraceEventType.Start, 0x186a7, "Slot id {0}", new object[] { slotId });
            try
            {
                // CKF_RW_SESSION | CKF_SERIAL_SESSION requests a read-write serial session. No
                // application pointer or notify callback is passed.
                int result = this.GetDelegate<OpenSession>()((IntPtr)slotId, (IntPtr)(CKF_RW_SESSION | CKF_SERIAL_SESSION), IntPtr.Zero, IntPtr.Zero, out phSession);
                if (result != CKR_OK)
                {
                    throw new Pkcs11Exception(result);
                }
                // The native session handle is narrowed to int for Pkcs11Session, and Close widens
                // it back to a pointer.
                Pkcs11Session item = new Pkcs11Session(this, (int)phSession);
                lock (this.sessionList)
                {
                    this.sessionList.Add(item);
                }
                return item;
            }
            finally
            {
                // phSession is still zero here when C_OpenSession failed or threw.
                General.TraceEvent(TraceEventType.Stop, 0x186a7, "Session id {0}", new object[] { phSession });
            }
        }

        /// <summary>
        /// Accepts only a session tracked by this module. When C_CloseSession fails,
        /// Pkcs11Exception is thrown and the session stays in sessionList.
        /// </summary>
        internal void Close(Pkcs11Session session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (!this.sessionList.Contains(session))
            {
                throw new InvalidOperationException("session not found");
            }
            General.TraceEvent(TraceEventType.Start, 0x186a8, "Session id {0}", new object[] { session.Id });
            try
            {
                int result = this.GetDelegate<CloseSession>()((IntPtr)session.Id);
                if (result != CKR_OK)
                {
                    throw new Pkcs11Exception(result);
                }
                lock (this.sessionList)
                {
                    this.sessionList.Remove(session);
                }
            }
            finally
            {
                General.TraceEvent(TraceEventType.Stop, 0x186a8);
            }
        }

        /// <summary>
        /// Maps the delegate type to its name, adds "C_" and looks the symbol up in the loaded
        /// library on every call; addresses are not cached. For example GetDelegate&lt;Login&gt;()
        /// resolves "C_Login". A delegate type missing from the map makes the dictionary indexer
        /// throw KeyNotFoundException, and a missing symbol returns default(T), which is null for
        /// delegate types.
        /// </summary>
        internal T GetDelegate<T>()
        {
            if (functionList.Count == 0)
            {
                functionList.Add(typeof(CloseSession), "CloseSession");
                functionList.Add(typeof(CreateObject), "CreateObject");
                functionList.Add(typeof(DestroyObject), "DestroyObject");
                functionList.Add(typeof(DigestFinal), "DigestFinal");
                functionList.Add(typeof(DigestInit), "DigestInit");
                functionList.Add(typeof(DigestUpdate), "DigestUpdate");
                functionList.Add(typeof(Finalize), "Finalize");
                functionList.Add(typeof(FindObjects), "FindObjects");
                functionList.Add(typeof(FindObjectsFinal), "FindObjectsFinal");
                functionList.Add(typeof(FindObjectsInit), "FindObjectsInit");
                functionList.Add(typeof(GenerateKeyPair), "GenerateKeyPair");
                functionList.Add(typeof(GetAttributeValue), "GetAttributeValue");
                functionList.Add(typeof(GetFunctionList), "GetFunctionList");
                functionList.Add(typeof(GetSlotInfo), "GetSlotInfo");
                functionList.Add(typeof(GetSlotList), "GetSlotList");
                functionList.Add(typeof(Initialize), "Initialize");
                functionList.Add(typeof(InitPIN), "InitPIN");
                functionList.Add(typeof(Login), "Login");
                functionList.Add(typeof(Logout), "Logout");
                functionList.Add(typeof(OpenSession), "OpenSession");
                functionList.Add(typeof(SetPIN), "SetPIN");
                functionList.Add(typeof(Sign), "Sign");
                functionList.Add(typeof(SignInit), "SignInit");
                functionList.Add(typeof(Verify), "Verify");
                functionList.Add(typeof(VerifyInit), "VerifyInit");
                functionList.Add(typeof(EncryptInit), "EncryptInit");
                functionList.Add(typeof(DecryptInit), "DecryptInit");
                functionList.Add(typeof(Decrypt), "Decrypt");
                functionList.Add(typeof(Encrypt), "Encrypt");
            }
            Type key = typeof(T);
            string procedureName = "C_" + functionList[key];
            General.TraceEvent(TraceEventType.Verbose, 0x1adb0, "Function name {0}", new object[] { procedureName });
            IntPtr procAddress = GetProcAddress(this.hModule, procedureName);
            if (procAddress != IntPtr.Zero)
            {
                General.TraceEvent(TraceEventType.Verbose, 0x1adb1, "Function address {0}", new object[] { procAddress });
                // The cast goes through object because a Delegate cannot be cast directly to the
                // unconstrained type parameter T.
                return (T) (object) Marshal.GetDelegateForFunctionPointer(procAddress, key);
            }
            int errorCode = Marshal.GetLastWin32Error();
            General.TraceEvent(TraceEventType.Error | TraceEventType.Verbose, 0x1adb1, "{0} function address failed with {1} HRESULT", new object[] { procedureName, errorCode });
            return default(T);
        }

        /// <summary>
        /// Copies the values one after another into a single unmanaged block and returns its start.
        /// The caller owns the block and must free it with Marshal.FreeHGlobal. For example, three
        /// 24-byte structures need 72 bytes, and element i starts at offset 24 * i.
        /// </summary>
        internal static IntPtr AllocateStructure(params CK_ATTRIBUTE[] value)
        {
            int length = RecordSize * value.Length;
            IntPtr block = Marshal.AllocHGlobal(length);
            IntPtr record = block;
            for (int i = 0; i < value.Length; i++)
            {
                WriteRecord(record, value[i].type, value[i].pValue, value[i].ulValueLen);
                // Each element starts RecordSize bytes after the previous one, with no padding
                // between elements.
                record = IntPtr.Add(record, RecordSize);
            }
            General.TraceEvent(TraceEventType.Verbose, 0x1adb2, "Total size {0}", new object[] { length });
            return block;
        }

        /// <summary>
        /// Copies the mechanism into unmanaged memory; the caller frees it with Marshal.FreeHGlobal.
        /// </summary>
        internal static IntPtr AllocateStructure(CK_MECHANISM value)
        {
            // A mechanism takes one record of RecordSize bytes, in the same layout as an
            // attribute.
            IntPtr ptr = Marshal.AllocHGlobal(RecordSize);
            WriteRecord(ptr, value.mechanism, value.pParameter, value.ulParameterLen);
            return ptr;
        }

        /// <summary>
        /// Reads back the attribute at the given index of a block made by AllocateStructure.
        /// </summary>
        internal static CK_ATTRIBUTE ReadAttribute(IntPtr ptr, int index)
        {
            IntPtr record = IntPtr.Add(ptr, index * RecordSize);
            // Reads the type at offset 0, the value pointer at ULongSize and the length right
            // after the pointer, matching WriteRecord.
            return new CK_ATTRIBUTE(ReadULong(record, 0), Marshal.ReadIntPtr(record, ULongSize), ReadULong(IntPtr.Add(record, ULongSize + IntPtr.Size), 0));
        }

        /// <summary>
        /// CK_ATTRIBUTE and CK_MECHANISM are both { CK_ULONG, pointer, CK_ULONG }. Windows packs
        /// PKCS#11 structures to 1 byte, elsewhere the fields are naturally aligned; with CK_ULONG
        /// as 4 bytes on Windows and pointer-sized elsewhere both give the pointer at offset
        /// ULongSize and the length right after it.
        /// </summary>
        private static int RecordSize
        {
            // Example: on 64-bit Windows 2 * 4 + 8 = 16 bytes, on 64-bit Linux 2 * 8 + 8 = 24
            // bytes, and on 32-bit Windows 2 * 4 + 4 = 12 bytes.
            get { return 2 * ULongSize + IntPtr.Size; }
        }

        /// <summary>
        /// Writes the first CK_ULONG, then the pointer at offset ULongSize, then the second
        /// CK_ULONG after the pointer; ReadAttribute reads the same offsets.
        /// </summary>
        private static void WriteRecord(IntPtr ptr, int type, IntPtr pValue, int length)
        {
            WriteULong(ptr, 0, type);
            Marshal.WriteIntPtr(ptr, ULongSize, pValue);
            WriteULong(IntPtr.Add(ptr, ULongSize + IntPtr.Size), 0, length);
        }

        /// <summary>
        /// Reads the CK_ULONG at the given index of a native CK_ULONG array.
        /// </summary>
        internal static int ReadULong(IntPtr ptr, int index)
        {
            // The index is scaled by the CK_ULONG size. For example, index 2 reads at offset 16 on
            // Linux and 8 on Windows. Eight-byte values are truncated to int.
            return ULongSize == 8 ? (int)Marshal.ReadInt64(ptr, index * 8) : Marshal.ReadInt32(ptr, index * 4);
        }

        /// <summary>
        /// With 8-byte CK_ULONGs the value is cast to uint first, so it is zero-extended: -1 is
        /// written as 0x00000000FFFFFFFF.
        /// </summary>
        private static void WriteULong(IntPtr ptr, int index, int value)
        {
            if (ULongSize == 8)
                Marshal.WriteInt64(ptr, index * 8, (uint)value);
            else
                Marshal.WriteInt32(ptr, index * 4, value);
        }

        /// <summary>
        /// One byte holds a CK_BBOOL, 1 for true and 0 for false; the caller frees it with
        /// Marshal.FreeHGlobal.
        /// </summary>
        internal static IntPtr AllocateBoolean(bool value)
        {
            IntPtr ptr = Marshal.AllocHGlobal(1);
            Marshal.WriteByte(ptr, value ? ((byte) 1) : ((byte) 0));
            General.TraceEvent(TraceEventType.Verbose, 0x1adb3, "Value {0}", new object[] { value });
            return ptr;
        }

        /// <summary>
        /// Writes a CK_ULONG (ULongSize bytes) to native memory. The caller frees it with
        /// Marshal.FreeHGlobal.
        /// </summary>
        internal static IntPtr AllocateInteger(int value)
        {
            IntPtr ptr = Marshal.AllocHGlobal(ULongSize);
            WriteULong(ptr, 0, value);
            General.TraceEvent(TraceEventType.Verbose, 0x1adb4, "Value {0}", new object[] { value });
            return ptr;
        }

        /// <summary>
        /// Copies the bytes into a new unmanaged block of exactly value.Length bytes; the caller
        /// frees it with Marshal.FreeHGlobal.
        /// </summary>
        internal static IntPtr AllocateArray(byte[] value)
        {
            IntPtr destination = Marshal.AllocHGlobal(value.Length);
            Marshal.Copy(value, 0, destination, value.Length);
            General.TraceEvent(TraceEventType.Verbose, 0x1adb5, "Size of array {0}", new object[] { value.Length });
            return destination;
        }
    }
}
