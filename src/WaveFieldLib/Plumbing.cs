using System;
using System.Runtime.InteropServices;

// Module plumbing that Module1.cs uses: its state, its small types and the native memory.

namespace CrtImplementationDetails
{
    /// <summary>How far one phase of module start or stop has come.</summary>
    internal struct Progress { }

    /// <summary>Names this module for GetThisModuleHandle.</summary>
    internal class ThisModule { }
}

namespace g { internal struct __clr_placement_new_t { } }

namespace h { internal struct __clr_placement_new_t { } }

namespace std
{
    internal struct ad { }
    internal struct ae { internal struct _Bxty { } }
    internal struct o { }
    internal struct af { }
}

namespace msclr.interop.details
{
    /// <summary>Its first 8 bytes hold the native pointer FreeInteropDetail releases.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct at { }
}

internal enum __scrt_native_startup_state { uninitialized, initializing, initialized }

internal partial class Module1
{
    internal static bool cu, da, cx, cq;
    internal static int cv;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    /// <summary>Reason of a native DllMain that is running; none runs here.</summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static unsafe delegate*<void>* dm, dr;
    internal static ulong dn;

    /// <summary>Native start-up has completed.</summary>
    internal static bool fq() => __scrt_current_native_startup_state == __scrt_native_startup_state.initialized;

    /// <summary>The native part was started.</summary>
    internal static bool fr() => NativeStarted;

    internal static void fu()
    {
        __scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
        cq = true;
    }

    internal static unsafe void gi(CrtImplementationDetails.LanguageSupport* a)
    {
        InitializeDefaultAppDomain(a);
        RegisterUnloadEvents(a);
        UnloadEventsRegistered = 1;
    }

    internal static unsafe void gl()
    {
        RunExitCleanup(null);
        cq = false;
    }

    internal static void _app_exit_callback()
    {
        if (HasManagedHandle())
        {
            ReleaseInit();
        }
    }

    internal static void _exit_callback()
    {
        __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
    }

    internal static unsafe void gy(object value)
    {
        ManagedHandlePointer = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal static object gz() => GetManagedHandleValue() is GCHandle handle ? handle.Target : null;

    internal static unsafe void ha()
    {
        if (GetManagedHandleValue() is GCHandle handle)
        {
            handle.Free();
        }
        ManagedHandlePointer = null;
    }

    internal static unsafe void el(std.NativeObject32* target, std.NativeObject32* source)
    {
        *target = *source;
    }

    /// <summary>Zeroed unmanaged memory; delete, NativeFreeRaw and NativeDeallocateSized free it.</summary>
    internal static unsafe void* @new(ulong n) => NativeMemory.AllocZeroed((nuint)n);

    /// <summary>Large blocks come from the same heap as @new.</summary>
    internal static unsafe void* et(ulong n) => @new(n);

    /// <summary>Global.Malloc: flags are unused.</summary>
    internal static unsafe void* zj(ulong size, int flags) => NativeMemory.Alloc((nuint)size);

    internal static unsafe void zi(void* p) => NativeMemory.Free(p);
}
