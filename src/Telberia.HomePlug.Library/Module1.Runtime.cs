// The C++/CLI runtime's module plumbing that interop.cs refers to. None of the program's work runs through it:
// the managed module needs no native start-up, so the state stays that of a loaded module.
internal partial class Module1
{
    /// <summary>
    /// All bits set marks that no DllMain or vcclrit reason has been recorded; nothing in this
    /// class writes it.
    /// </summary>
    internal static uint __native_dllmain_reason = 0xFFFFFFFF;
    internal static uint __native_vcclrit_reason = 0xFFFFFFFF;
    internal static __enative_startup_state __native_startup_state;
    internal static bool InitializedPerProcess;
    internal static bool InitializedNative;
    internal static bool NativeStartedByModule;
    internal static bool ShutdownRequested;
    internal static int DomainCount;
    internal static unsafe std._Fac_node* _Fac_head;
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    internal static uint __exit_list_size;
    private static object lockObject;

    /// <summary>
    /// Both report false, so neither per-process nor native start-up is asked for.
    /// </summary>
    internal static bool HasPerProcess() { return false; }
    internal static bool HasNative() { return false; }
    internal static void InitializeDefaultDomain() { }
    internal static void UninitializeDefaultDomain() { }
    internal static unsafe void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* c) { }
    internal static void _app_exit_callback() { }
    internal static void _exit_callback() { }
    internal static unsafe int _atexit_m_appdomain(delegate*<void> pf) { return 0; }
    internal static unsafe void ReleaseFacetNode(std._Fac_node* node) { }
    internal static unsafe void ReleaseNicData(NICData* data) { }
    /// <summary>
    /// GetLockObject yields null until a value is stored, and again after ReleaseManagedHandle.
    /// </summary>
    internal static void StoreManagedHandle(object value) { lockObject = value; }
    internal static object GetLockObject() { return lockObject; }
    internal static void ReleaseManagedHandle() { lockObject = null; }
}
