internal partial class Module1 {
    /// <summary>
    /// Set to 1 atomically by OnProcessExit through Interlocked.Exchange, so the exit callback and
    /// the DomainCount decrement run at most once however often that handler fires; ResetExitSignal
    /// puts it back to 0. Like every static marked FixedAddressValueType here, it keeps one address
    /// so native code can hold a pointer to it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ExitSignaled;

    /// <summary>
    /// Progress marker whose only shown write is the reset to DIAG_UNINITIALIZED in
    /// ResetThreadProgress.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State ThreadProgress;

    /// <summary>
    /// Flag that ResetHandlerAttached clears; nothing shown here sets it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool HandlerAttached;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State DomainProgress;

    /// <summary>
    /// Gate for OnProcessExit: while it is 0 that handler does nothing at all. ResetExitState
    /// zeroes it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ExitRequested;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State ExitProgress;

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State UnloadProgress;

    /// <summary>
    /// Capacity of the per-domain exit list in entries, set to 32 by _initatexit_app_domain to
    /// match its 0x80-byte block: 128 bytes at four bytes per function pointer gives 32 slots.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Start of the per-domain exit list, stored in the encoded form returned by _encode_pointer,
    /// so it has to go through _decode_pointer before it is used as an address.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// End of the filled part of the exit list; _initatexit_app_domain sets it equal to the start,
    /// which means the list is empty.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value; null means no handle is stored. GetManagedHandleTarget turns it back
    /// into a GCHandle.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* ManagedHandle;

    /// <summary>
    /// Count of open EnsureManagedHandle calls; ExitTlsScope and LeaveTlsScope decrement it and
    /// release the managed handle when it reaches 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int TlsRefCount;

    /// <summary>
    /// All the imports below share one pattern: SetLastError keeps the native error code for
    /// Marshal.GetLastWin32Error, and SuppressUnmanagedCodeSecurity skips the stack-walk permission
    /// check on each call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Takes a runtime error number and does not return to the caller in the usual case.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void _amsg_exit(
      int p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void __security_init_cookie();

    /// <summary>
    /// Blocks the calling thread for the given number of milliseconds.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void Sleep(
      uint p0);

    /// <summary>
    /// Raises a module load failure carrying a message and an inner exception; RegisterDomainSafely
    /// reads the message back from its handle slot just before calling this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcm90", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void ThrowModuleLoadException(
      string p0, 
      System.Exception p1);

    [System.Runtime.InteropServices.DllImport("msvcm90", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void ThrowModuleLoadException(
      string p0);

    [System.Runtime.InteropServices.DllImport("msvcm90", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void RaiseModuleLoadFailure();

    /// <summary>
    /// Raises a load failure that carries two exceptions; ReleaseAfterFailure uses it when cleanup
    /// after a failed load throws as well, passing the original failure first and the cleanup
    /// failure second.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcm90", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void ThrowNestedModuleLoadException(
      System.Exception p0, 
      System.Exception p1);

    /// <summary>
    /// Takes an EventHandler to run when the module is torn down; ReportUnloadRegistrationFailure
    /// passes OnProcessExit.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcm90", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void RegisterModuleUninitializer(
      System.EventHandler p0);

    /// <summary>
    /// Runs the native runtime's exit processing without ending the process; OnDomainUnload calls
    /// it only when this module started the native runtime.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void terminate();

    /// <summary>
    /// ThisCall imports take the object pointer as their first argument, so p0 is the instance
    /// being acted on in this and the similar members below.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.locale.facet* InitFacet(
        std.locale.facet* p0);

    /// <summary>
    /// Copy-constructs a scoped buffer: p0 is the destination being built and p1 the source.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ScopedBuffer* ConstructScopedBuffer(
        std.ScopedBuffer* p0, 
        std.ScopedBuffer* p1);

    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DestroyScopedBuffer(
      std.ScopedBuffer* p0);

    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetScopedBufferText(
        std.ScopedBuffer* p0);

    /// <summary>
    /// Bound by its EntryPoint name, not by the method name; RegisterFacet asks it for an 8-byte
    /// facet node.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="??2@YAPAXI@Z", SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* @new(
      uint p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="??3@YAXPAX@Z", SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void delete(
      void* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="??_V@YAXPAX@Z", SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DeleteArray(
      void* p0);

    /// <summary>
    /// Takes a numbered runtime lock; _Fac_tidy_m uses lock 0 and must release it with LeaveLock
    /// and the same number.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_lock", SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void EnterLock(
      int p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_unlock", SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void LeaveLock(
      int p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.exception* CopyException(
        std.exception* p0, 
        std.exception* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DestroyException(
      std.exception* p0);

    /// <summary>
    /// Ends the process at once; _AtModuleExit_m calls it when an exit callback cannot be
    /// registered.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void abort();

    /// <summary>
    /// Returns an encoded form of a pointer; the exit-list start pointers are kept only in this
    /// form.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _encode_pointer(
      void* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _decode_pointer(
      void* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _encoded_null();

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __FrameUnwindFilter(
      _EXCEPTION_POINTERS* p0);

    /// <summary>
    /// The fill value is passed as an int but only its low byte is written; the count is in bytes.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* memset(
      void* p0, 
      int p1, 
      uint p2);

    /// <summary>
    /// Returns nonzero for whitespace characters; hexencode uses it to allow trailing whitespace
    /// after the last byte.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern int isspace(
      int p0);

    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ScopedBuffer* AssignScopedBuffer(
        std.ScopedBuffer* p0, 
        sbyte* p1);

    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.RecordHandle* AssignRecordHandle(
        std.RecordHandle* p0, 
        std.RecordHandle* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetExceptionWhat(
        std.exception* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* malloc(
      uint p0);

    [System.Runtime.InteropServices.DllImport("kernel32", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void OutputDebugStringA(
      sbyte* p0);

    /// <summary>
    /// p1 is an in/out buffer size in bytes: it gives the size of p0 on input and receives the size
    /// needed on return.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("iphlpapi", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint GetAdaptersInfo(
      _IP_ADAPTER_INFO* p0, 
      uint* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void free(
      void* p0);

    /// <summary>
    /// Bound to the C strstr entry point; the managed strstr method below only forwards to it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="strstr", SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* FindSubstring(
        sbyte* p0, 
        sbyte* p1);

    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ScopedBuffer* ConstructScopedBuffer(
        std.ScopedBuffer* p0);

    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ScopedBuffer* ConstructScopedBuffer(
        std.ScopedBuffer* p0, 
        sbyte* p1);

    [System.Runtime.InteropServices.DllImport("msvcp100", CallingConvention=System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ScopedBuffer* AssignScopedBuffer(
        std.ScopedBuffer* p0, 
        std.ScopedBuffer* p1);

    [System.Runtime.InteropServices.DllImport("kernel32", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void OutputDebugStringW(
      char* p0);

    /// <summary>
    /// Writes p0 in radix p2 as a wide string into p1 and returns p1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe char* _itow(
      int p0, 
      char* p1, 
      int p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* strcpy(
      sbyte* p0, 
      sbyte* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int strcmp(
      sbyte* p0, 
      sbyte* p1);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern int _close(
      int p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern int _lseek(
      int p0, 
      int p1, 
      int p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int _open(
      sbyte* p0, 
      int p1, 
      int p2);

    /// <summary>
    /// Array allocation used by the raw flash builders to keep a copy of the outgoing request.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="??_U@YAPAXI@Z", SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* NewArray(
      uint p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* memcpy(
      void* p0, 
      void* p1, 
      uint p2);

    /// <summary>
    /// Bounded formatted print: p1 is the buffer size, p2 the largest count to write, p3 the format
    /// and p4 the argument list.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int _vsnprintf_s(
      sbyte* p0, 
      uint p1, 
      uint p2, 
      sbyte* p3, 
      sbyte* p4);

    /// <summary>
    /// Frees the device list that pcap_findalldevs returned through its first argument.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void pcap_freealldevs(
      pcap_if* p0);

    /// <summary>
    /// Fills *p0 with a linked list of capture devices; p1 receives error text on failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int pcap_findalldevs(
      pcap_if** p0, 
      sbyte* p1);

    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void pcap_close(
      pcap* p0);

    /// <summary>
    /// Sends p2 bytes from p1 as one raw frame on the open capture handle.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int pcap_sendpacket(
      pcap* p0, 
      byte* p1, 
      int p2);

    /// <summary>
    /// Returns pointers to the next packet's header and data through p1 and p2; these point into
    /// memory owned by the capture handle.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int pcap_next_ex(
      pcap* p0, 
      pcap_pkthdr** p1, 
      byte** p2);

    /// <summary>
    /// Opens a device by name with snapshot length, promiscuous flag and read timeout; p4 receives
    /// error text when null is returned.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe pcap* pcap_open_live(
      sbyte* p0, 
      int p1, 
      int p2, 
      int p3, 
      sbyte* p4);

    /// <summary>
    /// Applies a filter program that pcap_compile built.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int pcap_setfilter(
      pcap* p0, 
      bpf_program* p1);

    /// <summary>
    /// Compiles filter text p2 into p1; p3 is the optimize flag and p4 the netmask.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("wpcap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int pcap_compile(
      pcap* p0, 
      bpf_program* p1, 
      sbyte* p2, 
      int p3, 
      uint p4);

    /// <summary>
    /// Converts a 16-bit value from network to host byte order; htons below does the reverse.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ws2_32", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern ushort ntohs(
      ushort p0);

    /// <summary>
    /// PacketOpenAdapter, PacketRequest and PacketCloseAdapter form one lifecycle: open by name,
    /// issue OID requests with a set/query byte, then close the handle.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("packet", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void PacketCloseAdapter(
      _ADAPTER* p0);

    [System.Runtime.InteropServices.DllImport("packet", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe byte PacketRequest(
        _ADAPTER* p0, 
      byte p1, 
      _PACKET_OID_DATA* p2);

    [System.Runtime.InteropServices.DllImport("packet", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe _ADAPTER* PacketOpenAdapter(
      sbyte* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int read(
      int p0, 
      void* p1, 
      uint p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern int lseek(
      int p0, 
      int p1, 
      int p2);

    /// <summary>
    /// Seeds the sequence that rand, and through it FillRandomBytes, produces.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void srand(
      uint p0);

    /// <summary>
    /// Expands a 128-bit key at p0 into the context p1, which aes_encrypt then uses; PreserveSig
    /// returns the native status code as is.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("aes", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int aes_encrypt_key128(
      void* p0, 
      aes_encrypt_ctx* p1);

    /// <summary>
    /// Encrypts one block from p0 into p1 with a context made by aes_encrypt_key128.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("aes", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int aes_encrypt(
      void* p0, 
      void* p1, 
      aes_encrypt_ctx* p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern int rand();

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int _read(
      int p0, 
      void* p1, 
      uint p2);

    [System.Runtime.InteropServices.DllImport("ws2_32", CallingConvention=System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern ushort htons(
      ushort p0);

    /// <summary>
    /// Returns the current time and, when p0 is not null, stores it there too; GetTime64 forwards
    /// here.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe long _time64(
      long* p0);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int memcmp(
      void* p0, 
      void* p1, 
      uint p2);

    [System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint strlen(
      sbyte* p0);

    /// <summary>
    /// True once a DllMain reason has been recorded, since 0xFFFFFFFF is the value this check
    /// treats as "no reason recorded".
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDllMainAttached()
    {
        return Module1.__native_dllmain_reason != 0xFFFFFFFF;
    }

    /// <summary>
    /// Matches reason 1, the Windows process-attach code; IsDllMainProcessDetach below matches 0,
    /// the process-detach code.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDllMainProcessAttach()
    {
        return (Module1.__native_dllmain_reason == 1);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDllMainProcessDetach()
    {
        return (Module1.__native_dllmain_reason == 0);
    }

    /// <summary>
    /// True once a reason other than 0xFFFFFFFF has been recorded in __native_vcclrit_reason.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsVcclritAttached()
    {
        return Module1.__native_vcclrit_reason != 0xFFFFFFFF;
    }

    /// <summary>
    /// True when no DllMain reason is recorded, when a vcclrit reason is recorded, or when the
    /// DllMain reason is neither attach (1) nor detach (0). Example: reason 2 returns true; reason
    /// 1 with vcclrit still 0xFFFFFFFF returns false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsNativeShutdownPending()
    {
        return ((Module1.__native_dllmain_reason == 0xFFFFFFFF) || (Module1.__native_vcclrit_reason != 0xFFFFFFFF) || ((Module1.__native_dllmain_reason != 1) && (Module1.__native_dllmain_reason != 0)));
    }

    /// <summary>
    /// Ignores the cookie and always returns 0.
    /// </summary>
    internal static unsafe int DomainUnloadStub(void* cookie)
    {
        System.GC.KeepAlive(0x7FFFFFFF);
        return 0;
    }

    /// <summary>
    /// True when the per-process part exists but is not yet initialized, or when the native part
    /// exists, is not initialized and the native startup state is still uninitialized.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldRunExitHandlers()
    {
        return ((Module1.HasPerProcess() && !Module1.InitializedPerProcess) || (Module1.HasNative() && !Module1.InitializedNative && (Module1.__native_startup_state == __enative_startup_state.uninitialized)));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsShutdownRequested()
    {
        return Module1.ShutdownRequested;
    }

    /// <summary>
    /// Each Reset* helper from here to ResetThreadProgress sets one field back to its start value
    /// (0, false or DIAG_UNINITIALIZED) and touches nothing else.
    /// </summary>
    internal static void ResetExitState()
    {
        Module1.ExitRequested = 0;
    }

    internal static void ResetExitSignal()
    {
        Module1.ExitSignaled = 0;
    }

    internal static void ResetHandlerAttached()
    {
        Module1.HandlerAttached = false;
    }

    internal static void ResetExitProgress()
    {
        Module1.ExitProgress = CrtImplementationDetails.Progress.State.DIAG_UNINITIALIZED;
    }

    internal static void ResetDomainProgress()
    {
        Module1.DomainProgress = CrtImplementationDetails.Progress.State.DIAG_UNINITIALIZED;
    }

    internal static void ResetUnloadProgress()
    {
        Module1.UnloadProgress = CrtImplementationDetails.Progress.State.DIAG_UNINITIALIZED;
    }

    internal static void ResetThreadProgress()
    {
        Module1.ThreadProgress = CrtImplementationDetails.Progress.State.DIAG_UNINITIALIZED;
    }

    /// <summary>
    /// Stores the specific message in the handle slot before starting initialization, so that if
    /// InitializeDefaultDomain throws, RegisterDomainSafely reads this text rather than its generic
    /// one.
    /// </summary>
    internal static unsafe void ReportDefaultDomainInitFailure(CrtImplementationDetails.LanguageSupport* c)
    {
        Module1.SetGcHandleMessage(((NativeHandleSlot*)c), "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        Module1.InitializeDefaultDomain();
    }

    /// <summary>
    /// Same message-first order as ReportDefaultDomainInitFailure, here around registering
    /// OnProcessExit as the uninitializer.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void ReportUnloadRegistrationFailure(CrtImplementationDetails.LanguageSupport* c)
    {
        Module1.SetGcHandleMessage(((NativeHandleSlot*)c), "The C++ module failed to load during registration for the unload events.\n");
        Module1.RegisterModuleUninitializer(new System.EventHandler(Module1.OnProcessExit));
    }

    internal static void RunAppExitCallback()
    {
        Module1._app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callback, then clears the per-process flag. Only when NativeStartedByModule is
    /// set does it call _cexit and mark native startup uninitialized again, so a native runtime
    /// started elsewhere is left running. InitializedNative is cleared in both cases, and the
    /// method always returns 0.
    /// </summary>
    internal static unsafe int OnDomainUnload(void* cookie)
    {
        Module1._exit_callback();
        Module1.InitializedPerProcess = false;
        if (Module1.NativeStartedByModule)
        {
            Module1._cexit();
            Module1.__native_startup_state = __enative_startup_state.uninitialized;
            Module1.NativeStartedByModule = false;
        }
        Module1.InitializedNative = false;
        return 0;
    }

    /// <summary>
    /// Runs at process exit, but only when ExitRequested is nonzero, and then only for the first
    /// caller to swap ExitSignaled from 0 to 1.
    /// </summary>
    [System.Runtime.ConstrainedExecution.PrePrepareMethod()]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnProcessExit(object source, System.EventArgs arguments)
    {
        if ((Module1.ExitRequested != 0) && (System.Threading.Interlocked.Exchange(ref Module1.ExitSignaled, 1) == 0))
        {
            // The decrement result is captured before the exit callback runs, so the default
            // domain is uninitialized after the callback and only by the call that took
            // DomainCount to 0. Example: DomainCount 2 becomes 1, c is false, and only the
            // callback runs.
            bool c = System.Threading.Interlocked.Decrement(ref Module1.DomainCount) == 0;
            Module1._app_exit_callback();
            if (c)
            {
                Module1.UninitializeDefaultDomain();
            }
        }
    }

    /// <summary>
    /// Undoes the DomainCount increment from RegisterDomainSafely after a failed load, with the
    /// same last-one-out rule as OnProcessExit. If cleanup throws, the original failure and the
    /// cleanup failure are raised together.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void ReleaseAfterFailure(CrtImplementationDetails.LanguageSupport* c, System.Exception innerException)
    {
        try
        {
            bool flag1 = System.Threading.Interlocked.Decrement(ref Module1.DomainCount) == 0;
            Module1.RunAppExitCallback();
            if (flag1)
            {
                Module1.UninitializeDefaultDomain();
            }
        }
        catch (System.Exception exception)
        {
            Module1.ThrowNestedModuleLoadException(innerException, exception);
        }
        catch
        {
            Module1.ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Counts this domain, then initializes language support. On any failure it releases the count
    /// only if the count was taken, and raises a load exception using whatever message sits in the
    /// handle slot at that moment.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void RegisterDomainSafely(CrtImplementationDetails.LanguageSupport* c)
    {
        bool flag1 = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Generic text used when no deeper step stores a more specific message before failing.
            Module1.SetGcHandleMessage((NativeHandleSlot*)c, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag are set inside a finally block of a constrained region,
            // so a thread abort cannot land between them; flag1 is true exactly when DomainCount
            // was raised.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref Module1.DomainCount);
                flag1 = true;
            }
            Module1.InitializeLanguageSupport(c);
        }
        catch (System.Exception exception)
        {
            // flag1 is still false only if the failure came before the increment, for example from
            // SetGcHandleMessage, and then there is no count to give back.
            if (flag1)
            {
                Module1.ReleaseAfterFailure(c, exception);
            }
            // The message is read at throw time, so text stored by ReportDefaultDomainInitFailure
            // or ReportUnloadRegistrationFailure replaces the generic one.
            Module1.ThrowModuleLoadException(Module1.GetGcHandleMessage((NativeHandleSlot*)c), exception);
        }
        catch
        {
            if (flag1)
            {
                Module1.ReleaseAfterFailure(c, null);
            }
            Module1.ThrowModuleLoadException(Module1.GetGcHandleMessage((NativeHandleSlot*)c), null);
        }
    }

    /// <summary>
    /// Reuses the start of the LanguageSupport block as a handle slot; it must run before any
    /// SetGcHandleMessage or GetGcHandleMessage on the same block, and FreeHandleSlot ends that
    /// use.
    /// </summary>
    internal static unsafe CrtImplementationDetails.LanguageSupport* AllocateHandleSlot(CrtImplementationDetails.LanguageSupport* c)
    {
        Module1.AllocateGcHandle(((NativeHandleSlot*)c));
        return c;
    }

    internal static unsafe void FreeHandleSlot(CrtImplementationDetails.LanguageSupport* c)
    {
        Module1.FreeGcHandle(((NativeHandleSlot*)c));
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and keeps its value in the slot's first four
    /// bytes as an int; later calls rebuild the handle from those bytes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe NativeHandleSlot* AllocateGcHandle(NativeHandleSlot* c)
    {
        System.IntPtr ptr1 = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(((object)null));
        *((int*)c) = (int)ptr1;
        return c;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so the slot no longer names a live handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeGcHandle(NativeHandleSlot* c)
    {
        System.IntPtr ptr1 = new System.IntPtr(*((int*)c));
        System.Runtime.InteropServices.GCHandle handle1 = (System.Runtime.InteropServices.GCHandle)ptr1;
        handle1.Free();
        *((int*)c) = 0;
    }

    /// <summary>
    /// Replaces the handle's target with the string; the handle value in the slot stays the same,
    /// and the slot pointer is returned for chaining.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe NativeHandleSlot* SetGcHandleMessage(NativeHandleSlot* c, string t)
    {
        System.IntPtr ptr1 = new System.IntPtr(*((int*)c));
        System.Runtime.InteropServices.GCHandle handle1 = (System.Runtime.InteropServices.GCHandle)ptr1;
        handle1.Target = t;
        return c;
    }

    /// <summary>
    /// Returns the handle's target cast to string, which is null if no message was ever stored.
    /// </summary>
    internal static unsafe string GetGcHandleMessage(NativeHandleSlot* c)
    {
        System.IntPtr ptr1 = new System.IntPtr(*((int*)c));
        System.Runtime.InteropServices.GCHandle handle1 = (System.Runtime.InteropServices.GCHandle)ptr1;
        return ((string)(handle1.Target));
    }

    /// <summary>
    /// Returns p unchanged; no state is copied from other.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe std._Container_base_aux* AssignContainerBase(std._Container_base_aux* p, std._Container_base_aux* other)
    {
        return p;
    }

    /// <summary>
    /// The message text lives in a scoped buffer 12 bytes into the exception object;
    /// GetRuntimeErrorWhat reads the same offset.
    /// </summary>
    internal static unsafe sbyte* GetLogicErrorWhat(std.logic_error* p)
    {
        return Module1.GetScopedBufferText((std.ScopedBuffer*)((byte*)p + 12));
    }

    internal static unsafe sbyte* GetRuntimeErrorWhat(std.runtime_error* p)
    {
        return Module1.GetScopedBufferText((std.ScopedBuffer*)((byte*)p + 12));
    }

    /// <summary>
    /// Adds pf to the per-domain exit list; any nonzero result aborts the process instead of
    /// throwing.
    /// </summary>
    internal static unsafe void _AtModuleExit_m(delegate*<void> pf)
    {
        if (Module1._atexit_m_appdomain(pf) != 0)
        {
            Module1.abort();
        }
    }

    /// <summary>
    /// Node layout is eight bytes: the next-node pointer in the first four bytes and the facet
    /// pointer in the next four, the same layout RegisterFacet builds.
    /// </summary>
    internal static unsafe std._Fac_node* InitFacetNode(std._Fac_node* pf, std._Fac_node* next, std.locale.facet* a)
    {
        *((int*)pf) = (int)next;
        *((int*)((byte*)pf + 4)) = (int)a;
        return pf;
    }

    /// <summary>
    /// Empties the facet list under runtime lock 0. The lock is taken in the finally block of an
    /// empty try, so flag1 is true exactly when the lock is held, and the outer finally releases
    /// only a lock that was actually taken.
    /// </summary>
    internal static unsafe void _Fac_tidy_m()
    {
        std._Fac_node* node1;
        int num1 = 0;
        bool flag1 = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Module1.EnterLock(num1);
                flag1 = true;
            }
            // Each pass unlinks the head and destroys it with flag 1 (release and delete), so the
            // list ends with _Fac_head null.
            while ((Module1._Fac_head != null))
            {
                node1 = Module1._Fac_head;
                // The head moves to the next node, read from the node's first four bytes, before
                // the old node is freed, so freed memory is never read.
                Module1._Fac_head = (std._Fac_node*)(*((int*)Module1._Fac_head));
                Module1.DestroyFacetNode(node1, 1);
            }
        }
        finally
        {
            if (flag1)
            {
                Module1.LeaveLock(num1);
            }
        }
    }

    /// <summary>
    /// Bit 0 of flags chooses whether the node's memory is freed after the release step; the
    /// returned pointer is freed memory when that bit was set.
    /// </summary>
    internal static unsafe void* DestroyFacetNode(std._Fac_node* pthis, uint flags)
    {
        Module1.ReleaseFacetNode(pthis);
        if ((flags & 1) != 0)
        {
            Module1.delete(pthis);
        }
        return pthis;
    }

    /// <summary>
    /// Pushes a facet onto the front of the list. The first push, when the list is empty, registers
    /// _Fac_tidy_m as a module-exit callback, so the list is freed once at exit.
    /// </summary>
    internal static unsafe void RegisterFacet(std.locale.facet* _Facptr)
    {
        if (Module1._Fac_head == null)
        {
            Module1._AtModuleExit_m(&Module1._Fac_tidy_m);
        }
        std._Fac_node* node1 = ((std._Fac_node*)Module1.@new(8));
        // If filling the node throws, constructed stays false and the finally block deletes the
        // node, so a failed push does not leak it; _Fac_head changes only after the block
        // succeeds.
        bool constructed = false;
        std._Fac_node* node2;
        try
        {
            if (node1 != null)
            {
                *((int*)node1) = (int)Module1._Fac_head;
                *((int*)((byte*)node1 + 4)) = (int)_Facptr;
                node2 = node1;
            }
            else
            {
                node2 = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                Module1.delete((void*)node1);
            }
        }
        Module1._Fac_head = node2;
    }

    /// <summary>
    /// Returns uptr unchanged; nothing is copied from other.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe std.BufferSlot* AssignAllocatorBase(std.BufferSlot* uptr, std.BufferSlot* other)
    {
        return uptr;
    }

    /// <summary>
    /// Returns the GCHandle itself boxed as a ValueType, not the object it points to, or null when
    /// ManagedHandle is null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe System.ValueType GetManagedHandleTarget()
    {
        if (Module1.ManagedHandle != null)
        {
            System.IntPtr ptr1 = new System.IntPtr(Module1.ManagedHandle);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(ptr1);
        }
        return null;
    }

    /// <summary>
    /// Clears the stored handle first, then stores a handle for the new value.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void SetManagedHandle(object value)
    {
        Module1.ManagedHandle = null;
        Module1.StoreManagedHandle(value);
    }

    /// <summary>
    /// The lock object being present counts as having a handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasManagedHandle()
    {
        return (Module1.GetLockObject() != null);
    }

    /// <summary>
    /// The first call in a scope creates a fresh lock object, stores it and resets the count; every
    /// call then adds one. Example: two calls leave TlsRefCount at 2, and two ExitTlsScope calls
    /// bring it to 0 and release the handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void EnsureManagedHandle()
    {
        if (!Module1.HasManagedHandle())
        {
            object obj1 = new object();
            Module1.ManagedHandle = null;
            Module1.StoreManagedHandle(obj1);
            Module1.TlsRefCount = 0;
        }
        Module1.TlsRefCount += 1;
    }

    /// <summary>
    /// Must be paired with an earlier EnsureManagedHandle; the decrement that reaches 0 releases
    /// the managed handle. LeaveTlsScope below has the same body.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static void ExitTlsScope()
    {
        Module1.TlsRefCount -= 1;
        if (Module1.TlsRefCount == 0)
        {
            Module1.ReleaseManagedHandle();
        }
    }

    /// <summary>
    /// Requires the lock object to exist, since Monitor.Enter throws ArgumentNullException on null;
    /// use TryLockTls when it may not.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static void LockTls()
    {
        System.Threading.Monitor.Enter(Module1.GetLockObject());
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static void UnlockTls()
    {
        System.Threading.Monitor.Exit(Module1.GetLockObject());
    }

    /// <summary>
    /// Returns true only when the monitor was entered, which happens only when a lock object
    /// exists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryLockTls()
    {
        bool flag1 = false;
        if (Module1.HasManagedHandle())
        {
            System.Threading.Monitor.Enter(Module1.GetLockObject());
            flag1 = true;
        }
        return flag1;
    }

    /// <summary>
    /// Exits the monitor only when a lock object exists; the caller must hold it, or Monitor.Exit
    /// throws SynchronizationLockException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryUnlockTls()
    {
        bool flag1 = false;
        if (Module1.HasManagedHandle())
        {
            System.Threading.Monitor.Exit(Module1.GetLockObject());
            flag1 = true;
        }
        return flag1;
    }

    /// <summary>
    /// Adds a reference through EnsureManagedHandle, then reports whether a lock object now exists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool EnsureAndCheckHandle()
    {
        Module1.EnsureManagedHandle();
        return Module1.HasManagedHandle();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static void LeaveTlsScope()
    {
        Module1.TlsRefCount -= 1;
        if (Module1.TlsRefCount == 0)
        {
            Module1.ReleaseManagedHandle();
        }
    }

    /// <summary>
    /// Allocates 0x80 bytes, room for 32 four-byte function pointers, stores the start in encoded
    /// form, and sets the end equal to the start so the list begins empty. Returns 1 on success and
    /// 0 when no handle exists; both paths raise TlsRefCount through EnsureAndCheckHandle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_m()
    {
        if (Module1.EnsureAndCheckHandle())
        {
            System.IntPtr ptr1 = System.Runtime.InteropServices.Marshal.AllocHGlobal(0x80);
            Module1.__onexitbegin_m = (delegate*<void>*)Module1._encode_pointer((void*)ptr1);
            Module1.__onexitend_m = Module1.__onexitbegin_m;
            Module1.__exit_list_size = 32;
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Same setup as _initatexit_m but for the per-domain list, and it returns 1 even when no
    /// handle exists and nothing was allocated.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_app_domain()
    {
        if (Module1.EnsureAndCheckHandle())
        {
            System.IntPtr ptr1 = System.Runtime.InteropServices.Marshal.AllocHGlobal(0x80);
            Module1.__onexitbegin_app_domain = (delegate*<void>*)Module1._encode_pointer((void*)ptr1);
            Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
            Module1.__exit_list_size_app_domain = 32;
        }
        return 1;
    }

    /// <summary>
    /// Module handle of the module that defines CrtImplementationDetails.ThisModule, used to
    /// resolve metadata tokens.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer value as a metadata method token, resolves it within this module and
    /// returns the method's native entry point.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        System.RuntimeMethodHandle handle1 = Module1.GetThisModuleHandle().ResolveMethodHandle((int)methodToken);
        System.IntPtr ptr1 = handle1.GetFunctionPointer();
        return ((delegate*<void*>)ptr1.ToPointer());
    }

    /// <summary>
    /// Object layout: the word at offset 0 points to an inline buffer starting at offset 4; the
    /// memset clears 0x5f8 (1528) bytes, offsets 4 to 1531; the word at 1532 holds a separately
    /// allocated received message and starts at 0. Example: 4 + 1528 = 1532, so the buffer ends
    /// exactly where that slot begins.
    /// </summary>
    internal static unsafe AbstractProtocol* InitProtocolBuffer(AbstractProtocol* pthis)
    {
        *((int*)((byte*)pthis + 1532)) = 0;
        *((int*)pthis) = (int)((byte*)pthis + 4);
        Module1.memset(((byte*)pthis + 4), 0, 0x5f8);
        return pthis;
    }

    /// <summary>
    /// Empty; DeleteAbstractProtocol and ResetHomePlugProtocol call it as their release step.
    /// </summary>
    internal static unsafe void ResetProtocolState(AbstractProtocol* pthis)
    {
    }

    /// <summary>
    /// Deletes the received-message block kept at offset 1532, if any, and zeroes the slot, so a
    /// second call does nothing.
    /// </summary>
    internal static unsafe void FreeProtocolBuffer(AbstractProtocol* pthis)
    {
        if (*((int*)((byte*)pthis + 1532)) != 0)
        {
            Module1.delete((void*)*((int*)((byte*)pthis + 1532)));
            *((int*)((byte*)pthis + 1532)) = 0;
        }
    }

    /// <summary>
    /// Maps '0' to '9' (0x30 to 0x39) to 0 to 9 and letters of either case to 10 to 35; any other
    /// character gives 255. Example: 'F' (70) gives 70 - 65 + 10 = 15, while 'g' gives 16, which
    /// hexencode rejects as not below radix 16.
    /// </summary>
    internal static uint HexDigitValue(uint c)
    {
        if (c > 0x2F && c < 0x3A)
        {
            return c - 48;
        }
        if (c > 0x40 && c < 0x5B)
        {
            return c - 65 + 10;
        }
        if (c > 0x60 && c < 0x7B)
        {
            return c - 97 + 10;
        }
        return 255;
    }

    /// <summary>
    /// Parses text of two-digit hex pairs, optionally separated by colons, into exactly extent
    /// bytes at memory. Returns the number of bytes written, which equals the original extent, or 0
    /// on any mismatch; bytes already written are left in place on failure. Example: "0A:1b:FF"
    /// with extent 3 writes 0x0A, 0x1B, 0xFF and returns 3.
    /// </summary>
    internal static unsafe uint hexencode(void* memory, uint extent, sbyte* @string)
    {
        byte* origin = (byte*)memory;
        byte* target = (byte*)memory;
        uint radix = 16;
        uint digit = 0;
        while ((extent != 0) && (*@string != 0))
        {
            uint digits = 2;
            uint value = 0;
            // A colon is skipped only after the first byte has been written, so text starting with
            // ':' fails on the first digit.
            if ((target > origin) && (*@string == ':'))
            {
                @string++;
            }
            bool complete = false;
            // Reads exactly two digits: remaining counts down 2, 1, then 0, and only reaching 0
            // sets complete. Example: "0A:1" with extent 2 reads '1', then hits the string
            // terminator, which maps to 255, so it returns 0.
            while (true)
            {
                uint remaining = digits;
                digits = remaining - 1;
                if (remaining == 0)
                {
                    complete = true;
                    break;
                }
                digit = Module1.HexDigitValue((uint)*@string);
                // Stops on any character that is not a digit below 16, including the string
                // terminator.
                if (digit >= radix)
                {
                    break;
                }
                value = value * radix;
                value = value + digit;
                @string++;
            }
            if (!complete)
            {
                return 0;
            }
            *target = (byte)value;
            target++;
            extent = extent - 1;
        }
        // Trailing whitespace after the last pair is allowed.
        while (Module1.isspace(*@string) != 0)
        {
            @string++;
        }
        // Fails when the text ran out before extent bytes were read, or when non-space text
        // remains after them, such as a fourth pair when extent is 3.
        if ((extent != 0) || (*@string != 0))
        {
            return 0;
        }
        return (uint)(target - origin);
    }

    /// <summary>
    /// Release, then delete only when bit 0 of flags is set; DeleteWinPcap and
    /// DeleteAbstractProtocol follow the same pattern and return the pointer either way.
    /// </summary>
    internal static unsafe void* DeleteNicData(NICData* data, uint flags)
    {
        Module1.ReleaseNicData(data);
        if ((flags & 1) != 0)
        {
            Module1.delete(data);
        }
        return data;
    }

    internal static unsafe void* DeleteWinPcap(WinPcap* pthis, uint flags)
    {
        Module1.ResetWinPcap(pthis);
        if ((flags & 1) != 0)
        {
            Module1.delete(pthis);
        }
        return pthis;
    }

    internal static unsafe void* DeleteAbstractProtocol(AbstractProtocol* pthis, uint flags)
    {
        Module1.ResetProtocolState(pthis);
        if ((flags & 1) != 0)
        {
            Module1.delete(pthis);
        }
        return pthis;
    }

    /// <summary>
    /// Builds a scoped buffer at the start of the key object; DestroyHpavKey destroys it and must
    /// be paired with this call.
    /// </summary>
    internal static unsafe hpavkey_local* InitHpavKey(hpavkey_local* pthis)
    {
        Module1.ConstructScopedBuffer((std.ScopedBuffer*)pthis);
        return pthis;
    }

    internal static unsafe void DestroyHpavKey(hpavkey_local* pthis)
    {
        Module1.DestroyScopedBuffer((std.ScopedBuffer*)pthis);
    }

    internal static unsafe sbyte* strstr(sbyte* _Str, sbyte* _SubStr)
    {
        return Module1.FindSubstring(_Str, _SubStr);
    }

    /// <summary>
    /// The first four bytes hold the open capture handle; 0 means none is open.
    /// </summary>
    internal static unsafe WinPcap* InitWinPcap(WinPcap* pthis)
    {
        *((int*)pthis) = 0;
        return pthis;
    }

    internal static unsafe void ResetWinPcap(WinPcap* pthis)
    {
    }

    /// <summary>
    /// Closes the handle only if one is stored and then zeroes the field, so a second call finds 0
    /// and skips pcap_close.
    /// </summary>
    internal static unsafe void CloseWinPcap(WinPcap* pthis)
    {
        if (*((int*)pthis) != 0)
        {
            Module1.pcap_close((pcap*)*((int*)pthis));
        }
        *((int*)pthis) = 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsWinPcapClosed(WinPcap* pthis)
    {
        return (*((int*)pthis) == 0);
    }

    /// <summary>
    /// XORs each whole 32-bit word into checksum and returns the complement. Bytes past the last
    /// full word are not included. Example: words 1 and 2 with checksum 0 give 3, returned as
    /// 0xFFFFFFFC; an extent of 6 includes only the first word.
    /// </summary>
    internal static unsafe uint checksum_32(void* memory, uint extent, uint checksum)
    {
        uint* word = (uint*)memory;
        while (extent >= 4)
        {
            checksum = checksum ^ *word;
            extent = extent - 4;
            word = word + 1;
        }
        return ~checksum;
    }

    internal static unsafe long GetTime64(long* _Time)
    {
        return Module1._time64(_Time);
    }

    internal static unsafe void ResetHomePlugProtocol(HomePlugProtocol* pthis)
    {
        Module1.ResetProtocolState((AbstractProtocol*)pthis);
    }

    /// <summary>
    /// The request builders share one pattern: store the frame length in the short at offset 1536,
    /// clear 0x5e4 (1508) bytes of the outgoing buffer (whose address is the int at 1544) from
    /// offset 20, then set the type at offset 14. Here the frame ends at 28, after the int at 24.
    /// Example: 20 + 1508 = 1528, the full 0x5f8 buffer size, so the clear runs to the buffer's
    /// end.
    /// </summary>
    internal static unsafe void BuildReadModRequest(HomePlugProtocol* pthis)
    {
        *((short*)((byte*)pthis + 1536)) = 28;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 40996);
        vs_rd_mod_request* requestPtr1 = (vs_rd_mod_request*)(*((int*)((byte*)pthis + 1544)));
        *((sbyte*)((byte*)requestPtr1 + 20)) = 2;
        *((short*)((byte*)requestPtr1 + 22)) = 0x400;
        *((int*)((byte*)requestPtr1 + 24)) = 0;
    }

    /// <summary>
    /// QueuePibWrite and QueueNvmWrite differ only in the operation code passed to
    /// QueueFileOperation: 2 here, 1 in QueueNvmWrite.
    /// </summary>
    internal static unsafe void QueuePibWrite(HomePlugProtocol* pthis, int file, uint length, uint offset)
    {
        Module1.QueueFileOperation(pthis, 2, file, length, offset);
    }

    internal static unsafe void QueueNvmWrite(HomePlugProtocol* pthis, int file, uint length, uint offset)
    {
        Module1.QueueFileOperation(pthis, 1, file, length, offset);
    }

    /// <summary>
    /// Same call as TryWritePib: both forward the same arguments to ExchangePib.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryReadPib(HomePlugProtocol* pthis, uint length, uint offset)
    {
        return Module1.ExchangePib(pthis, length, offset);
    }

    /// <summary>
    /// Frame length 0x15 (21) ends just after the byte written at offset 20, which is 3 here and 2
    /// in BuildFlashPibRequest. With bRaw, the first 21 bytes of the outgoing buffer are copied
    /// into a new array whose address is kept at offset 1556, and raw_flash_size records the same
    /// 21.
    /// </summary>
    internal static unsafe void BuildFlashNvmRequest(HomePlugProtocol* pthis, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRaw)
    {
        *((short*)((byte*)pthis + 1536)) = 0x15;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 41000);
        vs_mod_nvm_request_flashnvm* requestPtr1 = (vs_mod_nvm_request_flashnvm*)(*((int*)((byte*)pthis + 1544)));
        *((sbyte*)((byte*)requestPtr1 + 20)) = 3;
        if (bRaw)
        {
            *((int*)((byte*)pthis + 1556)) = (int)Module1.NewArray(*((ushort*)((byte*)pthis + 1536)));
            Module1.memcpy((void*)*((int*)((byte*)pthis + 1556)), (void*)*((int*)((byte*)pthis + 1544)), *((ushort*)((byte*)pthis + 1536)));
            Module1.raw_flash_size = *((ushort*)((byte*)pthis + 1536));
        }
    }

    /// <summary>
    /// Type-only request with a 0x40 (64) byte frame; BuildResetPibRequest writes exactly the same
    /// frame.
    /// </summary>
    internal static unsafe void BuildResetRequest(HomePlugProtocol* pthis)
    {
        *((short*)((byte*)pthis + 1536)) = 0x40;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 40960);
    }

    /// <summary>
    /// Waits for a reply of type 40961 in the block at offset 1532 and frees that block on both
    /// paths, so afterward the slot is 0 whatever the result.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WaitForResponse(HomePlugProtocol* pthis)
    {
        message* messagePtr1 = (message*)(*((int*)((byte*)pthis + 1532)));
        if (!Module1.ReceiveMessage(pthis, messagePtr1, 40961))
        {
            Module1.FreeProtocolBuffer((AbstractProtocol*)pthis);
            return false;
        }
        Module1.FreeProtocolBuffer((AbstractProtocol*)pthis);
        return true;
    }

    /// <summary>
    /// Same type as BuildResetRequest; only the frame length differs, 0x97 (151) here.
    /// </summary>
    internal static unsafe void BuildStatusRequest(HomePlugProtocol* pthis)
    {
        *((short*)((byte*)pthis + 1536)) = 0x97;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 40960);
    }

    /// <summary>
    /// Writes its header bytes directly instead of calling SetMessageType: 0 at offset 14, 0x8000
    /// as a short at the unaligned offset 15, and the action at 17. The frame length 0x12 (18) ends
    /// just after that action byte.
    /// </summary>
    internal static unsafe void BuildPbEncRequest(HomePlugProtocol* pthis, PB_ACTION pb)
    {
        *((short*)((byte*)pthis + 1536)) = 0x12;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        ms_pb_enc_request* ms_pb_enc_requestPtr1 = (ms_pb_enc_request*)(*((int*)((byte*)pthis + 1544)));
        *((sbyte*)((byte*)ms_pb_enc_requestPtr1 + 14)) = 0;
        *((short*)((byte*)ms_pb_enc_requestPtr1 + 15)) = unchecked((short)0x8000);
        *((sbyte*)((byte*)ms_pb_enc_requestPtr1 + 17)) = ((sbyte)((int)pb));
    }

    internal static unsafe void BuildFactoryDefaultsRequest(HomePlugProtocol* pthis)
    {
        *((short*)((byte*)pthis + 1536)) = 0x15;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 41084);
    }

    /// <summary>
    /// Also clears the six bytes at offset 14 before the type is set. When the flag byte at 1540 is
    /// set, the int at 1552 is pointed at the inline buffer at offset 4 and the type is written
    /// there through SetRawMessageType; otherwise it goes into the outgoing buffer at 1544.
    /// </summary>
    internal static unsafe void BuildNetworkInfoRequest(HomePlugProtocol* pthis)
    {
        *((short*)((byte*)pthis + 1536)) = 0x40;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 14), 0, 6);
        if (Module1.HasRawBuffer(pthis))
        {
            *((int*)((byte*)pthis + 1552)) = (int)((byte*)pthis + 4);
            Module1.SetRawMessageType((void*)(*((int*)((byte*)pthis + 1552)) + 14), 41016);
        }
        else
        {
            Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 41016);
        }
    }

    /// <summary>
    /// Reads a reply of type 41017 from the block at 1532. The first byte at offset 20 counts
    /// networks, and only the first network record, one byte later, is read. Its byte 17 is the
    /// station count, copied to the first byte of networksGUI before any limit applies, so 35
    /// stations report 35 while only 30 entries are filled.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReadNetworkList(HomePlugProtocol* pthis, networksGUI* networksGUI)
    {
        stationGUI* stationGUIPtr1;
        station* stationPtr1;
        network* networkPtr1;
        short count;
        networks* networksPtr1;
        message* messagePtr1 = (message*)(*((int*)((byte*)pthis + 1532)));
        if (!Module1.ReceiveMessage(pthis, messagePtr1, 41017))
        {
            Module1.FreeProtocolBuffer(((AbstractProtocol*)pthis));
            return false;
        }
        networksPtr1 = ((networks*)(((byte*)messagePtr1) + 20));
        networkPtr1 = (network*)((byte*)networksPtr1 + 1);
        *((byte*)networksGUI) = *(((byte*)networkPtr1) + 17);
        // The station loop runs only when the network count is above 0; the station count itself
        // was already copied above.
        if (*((byte*)networksPtr1) > 0)
        {
            stationPtr1 = (station*)((byte*)networkPtr1 + 18);
            stationGUIPtr1 = (stationGUI*)((byte*)networksGUI + 4);
            count = 0;
            // The station count byte inside the received message serves as the loop counter and is
            // decremented in place; when it is 0 it wraps to 255 and the loop ends. That block is
            // freed right afterward.
            while (true)
            {
                byte remaining = *(((byte*)networkPtr1) + 17);
                *(((byte*)networkPtr1) + 17) = (byte)(remaining - 1);
                if (remaining <= 0)
                {
                    break;
                }
                short index = count;
                count = (short)(count + 1);
                // Stops after 30 entries, the number of 108-byte station slots that begin at
                // offset 4 of networksGUI.
                if (index >= 30)
                {
                    break;
                }
                *((int*)((byte*)stationGUIPtr1 + 20)) = ((byte*)stationPtr1)[6];
                *((int*)((byte*)stationGUIPtr1 + 100)) = ((byte*)stationPtr1)[14];
                *((int*)((byte*)stationGUIPtr1 + 96)) = ((byte*)stationPtr1)[13];
                *((int*)((byte*)stationGUIPtr1 + 104)) = 0;
                // Bytes 0 to 5 of the station record are rendered as text at GUI offset 0, and
                // bytes 7 to 12 at offset 24, each with 0x12 (18) bytes of room.
                Module1.hexdecode(((byte*)stationPtr1), 6, ((sbyte*)stationGUIPtr1), 0x12);
                Module1.hexdecode((((byte*)stationPtr1) + 7), 6, ((sbyte*)((byte*)stationGUIPtr1 + 24)), 0x12);
                // Station records are 15 bytes long in the message and 108 bytes long in the GUI
                // array.
                stationPtr1 = (station*)((byte*)stationPtr1 + 15);
                stationGUIPtr1 = (stationGUI*)((byte*)stationGUIPtr1 + 108);
            }
        }
        Module1.FreeProtocolBuffer(((AbstractProtocol*)pthis));
        return true;
    }

    /// <summary>
    /// Same walk as ReadNetworkList for a different reply layout: the reply is received as a
    /// fragment, the networks block sits at offset 26 with its count in its second byte, the
    /// network record starts two bytes in, its station count is at byte 26 and its stations start
    /// 32 bytes in.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReadNetworkListAr7400(HomePlugProtocol* pthis, networksGUI* networksGUI)
    {
        stationGUI* stationGUIPtr1;
        stationAR7400* stationAR7400Ptr1;
        networkAR7400* networkAR7400Ptr1;
        short count;
        networksAR7400* networksAR7400Ptr1;
        vs_nw_info_confirm* vs_nw_info_confirmPtr1;
        messagefragment* messagefragmentPtr1 = (messagefragment*)(*((int*)((byte*)pthis + 1532)));
        if (!Module1.ReceiveMessageFragment(pthis, messagefragmentPtr1, 41017))
        {
            Module1.FreeProtocolBuffer(((AbstractProtocol*)pthis));
            return false;
        }
        vs_nw_info_confirmPtr1 = (vs_nw_info_confirm*)(*((int*)((byte*)pthis + 1532)));
        networksAR7400Ptr1 = (networksAR7400*)(((byte*)vs_nw_info_confirmPtr1) + 26);
        networkAR7400Ptr1 = (networkAR7400*)((byte*)networksAR7400Ptr1 + 2);
        *((byte*)networksGUI) = *(((byte*)networkAR7400Ptr1) + 26);
        if (*((byte*)networksAR7400Ptr1 + 1) > 0)
        {
            stationAR7400Ptr1 = (stationAR7400*)((byte*)networkAR7400Ptr1 + 32);
            stationGUIPtr1 = (stationGUI*)((byte*)networksGUI + 4);
            count = 0;
            while (true)
            {
                byte remaining = *(((byte*)networkAR7400Ptr1) + 26);
                *(((byte*)networkAR7400Ptr1) + 26) = (byte)(remaining - 1);
                if (remaining <= 0)
                {
                    break;
                }
                short index = count;
                count = (short)(count + 1);
                if (index >= 30)
                {
                    break;
                }
                *((int*)((byte*)stationGUIPtr1 + 20)) = ((byte*)stationAR7400Ptr1)[6];
                *((int*)((byte*)stationGUIPtr1 + 100)) = *((ushort*)((byte*)stationAR7400Ptr1 + 20));
                *((int*)((byte*)stationGUIPtr1 + 96)) = *((ushort*)((byte*)stationAR7400Ptr1 + 16));
                *((int*)((byte*)stationGUIPtr1 + 104)) = 0;
                Module1.hexdecode(((byte*)stationAR7400Ptr1), 6, ((sbyte*)stationGUIPtr1), 0x12);
                // The second six-byte field starts at offset 10 here, not 7, and each station
                // record is 24 bytes long.
                Module1.hexdecode((((byte*)stationAR7400Ptr1) + 10), 6, ((sbyte*)((byte*)stationGUIPtr1 + 24)), 0x12);
                stationAR7400Ptr1 = (stationAR7400*)((byte*)stationAR7400Ptr1 + 24);
                stationGUIPtr1 = (stationGUI*)((byte*)stationGUIPtr1 + 108);
            }
        }
        Module1.FreeProtocolBuffer(((AbstractProtocol*)pthis));
        return true;
    }

    /// <summary>
    /// Same frame as BuildReadModRequest, but offset 20 gets a short 2 (bytes 20 and 21) and
    /// offsets 22 and 24 take the caller's length and offset. The length is cut to 16 bits: 70000
    /// is stored as 4464.
    /// </summary>
    internal static unsafe void BuildReadPibRequest(HomePlugProtocol* pthis, uint length, uint offset)
    {
        *((short*)((byte*)pthis + 1536)) = 28;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 40996);
        vs_rd_mod_request_read_pib* requestPtr1 = (vs_rd_mod_request_read_pib*)(*((int*)((byte*)pthis + 1544)));
        *((short*)((byte*)requestPtr1 + 20)) = 2;
        *((short*)((byte*)requestPtr1 + 22)) = ((short)length);
        *((int*)((byte*)requestPtr1 + 24)) = (int)offset;
    }

    /// <summary>
    /// Copies frame bytes 0 to 3 into GUI ints at 0, 4, 8 and 12, the four ints at frame offsets 4
    /// to 19 into GUI offsets 16 to 31, and bytes 20 and 21 into 32 and 36.
    /// </summary>
    internal static unsafe void ParseQos(HomePlugProtocol* pthis, void* data, QosGuiInfo* QosGUI)
    {
        QosFrame* qoSPtr1 = (QosFrame*)data;
        *((int*)((byte*)QosGUI + 12)) = ((byte*)qoSPtr1)[3];
        *((int*)QosGUI) = ((byte*)qoSPtr1)[0];
        *((int*)((byte*)QosGUI + 4)) = ((byte*)qoSPtr1)[1];
        *((int*)((byte*)QosGUI + 8)) = ((byte*)qoSPtr1)[2];
        *((int*)((byte*)QosGUI + 32)) = ((byte*)qoSPtr1)[20];
        *((int*)((byte*)QosGUI + 36)) = ((byte*)qoSPtr1)[21];
        for (int i = 0; i < 4; i++)
        {
            *((int*)((byte*)QosGUI + 16 + i * 4)) = *((int*)((byte*)qoSPtr1 + 4 + i * 4));
        }
        // Each of the ushorts at frame offsets 24 and 26 holds eight 2-bit values, lowest bits
        // first, which go to GUI ints 40 to 71 and 72 to 103. Example: 0x00E4 gives 0, 1, 2, 3,
        // then four zeros.
        for (int i = 0; i < 8; i++)
        {
            *((int*)((byte*)QosGUI + 40 + i * 4)) = (*((ushort*)((byte*)qoSPtr1 + 24)) >> (i * 2)) & 3;
            *((int*)((byte*)QosGUI + 72 + i * 4)) = (*((ushort*)((byte*)qoSPtr1 + 26)) >> (i * 2)) & 3;
        }
    }

    /// <summary>
    /// Frame length is fixed at 0x420 (1056), a 32-byte header plus 1024 bytes, whatever length is
    /// passed. The header holds 2 and 0 at bytes 20 and 21, the length at 22, the offset at 24 and
    /// checksum_32 of the data at 28, and the data follows at 32. Callers keep length within 1496
    /// (1528 − 32) so the data stays inside the span the clear covers.
    /// </summary>
    internal static unsafe void BuildWritePibRequest(HomePlugProtocol* pthis, uint length, uint offset, void* data)
    {
        *((short*)((byte*)pthis + 1536)) = 0x420;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 40992);
        vs_wr_mod_request_wr_PIB* vs_wr_mod_request_wr_PIBPtr1 = (vs_wr_mod_request_wr_PIB*)(*((int*)((byte*)pthis + 1544)));
        *((sbyte*)((byte*)vs_wr_mod_request_wr_PIBPtr1 + 20)) = 2;
        *((sbyte*)((byte*)vs_wr_mod_request_wr_PIBPtr1 + 21)) = 0;
        *((short*)((byte*)vs_wr_mod_request_wr_PIBPtr1 + 22)) = ((short)length);
        *((int*)((byte*)vs_wr_mod_request_wr_PIBPtr1 + 24)) = (int)offset;
        *((int*)((byte*)vs_wr_mod_request_wr_PIBPtr1 + 28)) = (int)Module1.checksum_32(data, length, 0);
        Module1.memcpy(((void*)((byte*)vs_wr_mod_request_wr_PIBPtr1 + 0x20)), data, length);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryWritePib(HomePlugProtocol* pthis, uint length, uint offset)
    {
        return Module1.ExchangePib(pthis, length, offset);
    }

    /// <summary>
    /// Same as BuildFlashNvmRequest except that the byte at offset 20 is 2, including the raw copy
    /// into offset 1556 and raw_flash_size.
    /// </summary>
    internal static unsafe void BuildFlashPibRequest(HomePlugProtocol* pthis, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRaw)
    {
        *((short*)((byte*)pthis + 1536)) = 0x15;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 41000);
        vs_mod_nvm_request_flashnvm* requestPtr1 = (vs_mod_nvm_request_flashnvm*)(*((int*)((byte*)pthis + 1544)));
        *((sbyte*)((byte*)requestPtr1 + 20)) = 2;
        if (bRaw)
        {
            *((int*)((byte*)pthis + 1556)) = (int)Module1.NewArray(*((ushort*)((byte*)pthis + 1536)));
            Module1.memcpy((void*)*((int*)((byte*)pthis + 1556)), (void*)*((int*)((byte*)pthis + 1544)), *((ushort*)((byte*)pthis + 1536)));
            Module1.raw_flash_size = *((ushort*)((byte*)pthis + 1536));
        }
    }

    /// <summary>
    /// Fills len bytes with the low byte of successive rand values, so the output depends entirely
    /// on the srand seed; a len of 0 writes nothing.
    /// </summary>
    internal static unsafe void FillRandomBytes(void* vdst, uint len)
    {
        byte* dst = (byte*)vdst;
        while (len-- != 0)
        {
            dst[0] = (byte)Module1.rand();
            dst = dst + 1;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetErrorCode(HomePlugProtocol* pthis, int* errorcode)
    {
        return Module1.ReadErrorCode(pthis, errorcode);
    }

    /// <summary>
    /// The checksum field at offset 8 is zeroed before checksum_32 runs, so the old value does not
    /// feed into the new one. Running checksum_32 with 0 over a stamped buffer then gives 0,
    /// because X ^ ~X = 0xFFFFFFFF, whose complement is 0 (this holds when length is a multiple of
    /// 4 and at least 12).
    /// </summary>
    internal static unsafe void UpdatePibChecksum(void* buffer, uint length)
    {
        header_pib* header_pibPtr1 = (header_pib*)buffer;
        *((int*)((byte*)header_pibPtr1 + 8)) = 0;
        *((int*)((byte*)header_pibPtr1 + 8)) = (int)Module1.checksum_32(buffer, length, 0);
    }

    /// <summary>
    /// Checks the block already at offset 1532 for type 41033 without receiving anything new, and
    /// frees that block on both paths.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ConfirmEmessage(HomePlugProtocol* pthis)
    {
        emessage* emessagePtr1 = (emessage*)(*((int*)((byte*)pthis + 1532)));
        if (!Module1.IsEmessageOfType(emessagePtr1, 41033))
        {
            Module1.FreeProtocolBuffer((AbstractProtocol*)pthis);
            return false;
        }
        Module1.FreeProtocolBuffer((AbstractProtocol*)pthis);
        return true;
    }

    /// <summary>
    /// Copies 0x5f8 (1528) bytes from tempMessage back into the outgoing buffer, then frees
    /// tempMessage and clears it; tempMessage must point to at least that many bytes when this is
    /// called.
    /// </summary>
    internal static unsafe void RestoreTempMessage(HomePlugProtocol* pthis)
    {
        Module1.memcpy((void*)*((int*)((byte*)pthis + 1544)), Module1.tempMessage, 0x5f8);
        Module1.delete(Module1.tempMessage);
        Module1.tempMessage = null;
    }

    internal static unsafe void PrepareStatusRequest(HomePlugProtocol* pthis)
    {
        Module1.BuildStatusRequest(pthis);
    }

    internal static unsafe void PrepareUpRequest(HomePlugProtocol* pthis)
    {
        Module1.BuildReadModRequest(pthis);
    }

    /// <summary>
    /// Tests the flag byte at offset 1540 that BuildNetworkInfoRequest uses to choose the inline
    /// buffer.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasRawBuffer(HomePlugProtocol* pthis)
    {
        return *((byte*)pthis + 1540) != 0;
    }

    /// <summary>
    /// Always returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsProtocolReady(HomePlugProtocol* pthis)
    {
        return true;
    }

    internal static unsafe void BuildResetPibRequest(HomePlugProtocol* pthis)
    {
        *((short*)((byte*)pthis + 1536)) = 0x40;
        Module1.memset((void*)(*((int*)((byte*)pthis + 1544)) + 0x14), 0, 0x5e4);
        Module1.SetMessageType((void*)(*((int*)((byte*)pthis + 1544)) + 14), 40960);
    }

    /// <summary>
    /// Reads a config reply of type 24609 from the block at 1532. The bridge data starts at offset
    /// 17, with its count byte at +4 and six-byte addresses from +5. The full count goes to GUI
    /// offset 104, but at most four addresses are rendered, at 24 + index × 18. Example: a count of
    /// 6 stores 6 and fills offsets 24, 42, 60 and 78; a count of 0 leaves the GUI untouched.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReadBridgeInfo(HomePlugProtocol* pthis, stationGUI* stationGUI)
    {
        int index;
        vs_bridge_info* vs_bridge_infoPtr1;
        short count;
        messageconfigsecurity* messageconfigsecurityPtr1 = (messageconfigsecurity*)(*((int*)((byte*)pthis + 1532)));
        if (!Module1.ReceiveConfigMessage(pthis, messageconfigsecurityPtr1, 24609))
        {
            Module1.FreeProtocolBuffer((AbstractProtocol*)pthis);
            return false;
        }
        vs_bridge_infoPtr1 = (vs_bridge_info*)((byte*)messageconfigsecurityPtr1 + 17);
        if (*((byte*)vs_bridge_infoPtr1 + 4) > 0)
        {
            count = *((byte*)vs_bridge_infoPtr1 + 4);
            *((int*)((byte*)stationGUI + 104)) = count;
            for (index = 0; (index < count) && (index < 4); index = index + 1)
            {
                Module1.hexdecode((byte*)vs_bridge_infoPtr1 + 5 + index * 6, 6, (sbyte*)((byte*)stationGUI + 24 + index * 18), 0x12);
            }
        }
        Module1.FreeProtocolBuffer((AbstractProtocol*)pthis);
        return true;
    }

    /// <summary>
    /// State layout: the first int counts bytes written (low 32 bits), the second int takes the
    /// carry, and a 64-byte pending block starts at offset 0x28 (40). Example: with 10 bytes
    /// already held and 100 new bytes, 54 complete the pending block, no full 64-byte block
    /// remains, and 46 are kept; the count becomes 110, and 110 mod 64 = 46.
    /// </summary>
    internal static unsafe void SHA256Write(Sha256State* sha256, byte* buffer, uint length)
    {
        uint left;
        if (length > 0)
        {
            left = (uint)(*((int*)sha256) & 0x3F);
            uint fill = 0x40 - left;
            *((int*)sha256) = *((int*)sha256) + (int)length;
            // After the add, a low count smaller than length means it wrapped past 2^32, so the
            // high word is incremented.
            if ((uint)(*((int*)sha256)) < length)
            {
                *((int*)((byte*)sha256 + 4)) = *((int*)((byte*)sha256 + 4)) + 1;
            }
            // A partly filled pending block is completed first, when the input is long enough, and
            // hashed from the state's own buffer; after that, whole blocks are hashed straight
            // from the input.
            if ((left != 0) && (length >= fill))
            {
                Module1.memcpy((((byte*)sha256) + 0x28 + left), buffer, fill);
                Module1.SHA256Block(sha256, (((byte*)sha256) + 40));
                length = length - fill;
                buffer = buffer + fill;
                left = 0;
            }
            while (length >= 0x40)
            {
                Module1.SHA256Block(sha256, buffer);
                length = length - 0x40;
                buffer = buffer + 0x40;
            }
            // The remainder, now under 64 bytes, is kept at position left of the pending block;
            // when the pending block could not be completed, left is still its old value, so new
            // bytes go right after the held ones.
            if (length != 0)
            {
                Module1.memcpy((((byte*)sha256) + 0x28 + left), buffer, length);
            }
        }
    }
}
