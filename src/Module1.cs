/*
 * Startup and shutdown bookkeeping for a module that mixes native and managed code. Fixed-address
 * statics record progress flags, counters and exit-list pointers. LoadNativeModule stores a
 * failure message in a GCHandle held by the LanguageSupport block, counts itself in cv and calls
 * gi. If that fails, CleanupAfterFailure undoes the count and the failure is rethrown as
 * ModuleLoadException. RegisterUnloadEvents hooks OnDomainUnload, which runs the exit callbacks at
 * most once while UnloadGuard stays set. The remaining helpers free native memory, allocate exit
 * tables of 32 slots and resolve method tokens to entry points.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType pins each static at one address for the life of the domain, so native
    /// code can keep pointers to it. OnDomainUnload sets this field to 1 to claim the unload work,
    /// and ResetUnloadGuard returns it to 0.
    /// </summary>
    [FixedAddressValueTypeAttribute]
    internal static int UnloadGuard;

    [FixedAddressValueTypeAttribute]
    internal static CrtImplementationDetails.Progress StartupProgress;

    [FixedAddressValueTypeAttribute]
    internal static CrtImplementationDetails.Progress RegistrationProgress;

    /// <summary>
    /// OnDomainUnload does nothing while this is zero; ResetUnloadCounter sets it back to zero.
    /// </summary>
    [FixedAddressValueTypeAttribute]
    internal static int UnloadEventsRegistered;

    [FixedAddressValueTypeAttribute]
    internal static bool NativeStarted;

    [FixedAddressValueTypeAttribute]
    internal static CrtImplementationDetails.Progress InitProgress;

    [FixedAddressValueTypeAttribute]
    internal static CrtImplementationDetails.Progress UnloadProgress;

    [FixedAddressValueTypeAttribute]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// A null value means no managed handle exists. GetManagedHandleValue turns a non-null value
    /// back into a GCHandle.
    /// </summary>
    [FixedAddressValueTypeAttribute]
    internal static unsafe void* ManagedHandlePointer;

    /// <summary>
    /// Each TryAcquireInit adds one and each ReleaseInit removes one; reaching zero calls ha.
    /// </summary>
    [FixedAddressValueTypeAttribute]
    internal static int InitRefCount;

    /// <summary>
    /// _initatexit_app_domain sets this size to 32 together with the two app-domain list pointers.
    /// End starts equal to begin, which marks the list as empty.
    /// </summary>
    [FixedAddressValueTypeAttribute]
    internal static ulong __exit_list_size_app_domain;

    [FixedAddressValueTypeAttribute]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// The exit-list fields store this encoded value, not the raw address that AllocHGlobal
    /// returned.
    /// </summary>
    [SecurityCriticalAttribute]
    [DllImportAttribute("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// The size argument is ignored. NativeDeallocateSized and NativeFreeRaw also release their
    /// block through NativeMemory.Free.
    /// </summary>
    [SuppressUnmanagedCodeSecurityAttribute]
    internal static unsafe void delete(void* p0, ulong p1) => NativeMemory.Free(p0);

    [SuppressUnmanagedCodeSecurityAttribute]
    internal static unsafe void NativeDeallocateSized(void* p0, ulong p1) => NativeMemory.Free(p0);

    [SuppressUnmanagedCodeSecurityAttribute]
    internal static unsafe void NativeFreeRaw(void* p0) => NativeMemory.Free(p0);

    /// <summary>C run-time exit cleanup: flushes every C stream.</summary>
    [SuppressUnmanagedCodeSecurityAttribute]
    internal static void _cexit() => CFlush(IntPtr.Zero);

    /// <summary>
    /// Does nothing: this overload, with its placement tag, releases no memory.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, h.__clr_placement_new_t A_2)
    {}

    internal static unsafe void ReleaseStdObject(std.ad* a)
    {}

    internal static unsafe void ReleaseStdBlock(std.ae._Bxty* a)
    {}

    internal static unsafe ulong GetMaxAllocationSize(std.o* a)
    {
        // long.MaxValue (2^63 - 1) is the upper bound reported for this allocator.
        return 9223372036854775807LU;
    }

    internal static unsafe sbyte* AllocateArray(std.af* a, ulong _Count)
    {
        void* block;
        // A count of zero returns null without allocating. Counts of 4096 or more go to et,
        // smaller counts to @new; for example, 100 calls @new(100) and 5000 calls et(5000).
        if (_Count == 0)
        {
            block = null;
        }
        else if (_Count >= 4096LU)
        {
            block = et(_Count);
        }
        else
        {
            block = @new(_Count);
        }
        return (sbyte*)block;
    }

    internal static unsafe void FreeInteropDetail(msclr.interop.details.at* a)
    {
        // The first 8 bytes of the structure are read as a pointer, and that pointer is freed.
        NativeFreeRaw((void*)*(long*)a);
    }

    internal static unsafe void delete(void* A_0, void* A_1, g.__clr_placement_new_t A_2)
    {}

    internal static void ThrowNestedLoadFailure(System.Exception innerException, System.Exception nestedException)
    {
        // Both the load failure and the failure raised during cleanup go into one exception marked
        // Nested. nestedException is null when cleanup threw an object that is not an Exception.
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException(CrtImplementationDetails.ModuleLoadException.Nested, innerException, nestedException);
    }

    internal static void ThrowModuleLoadError(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadErrorWithInner(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUnloadHandler(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return:
    MarshalAsAttribute(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // A reason of 0 or 1 answers false; any other value answers true.
        uint reason = __scrt_native_dllmain_reason;
        switch (reason)
        {
        case 0:
        case 1:
            return false;
        }
        return true;
    }

    [SecuritySafeCriticalAttribute]
    internal static unsafe int OnNativeCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return:
    MarshalAsAttribute(UnmanagedType.U1)]
    [SecuritySafeCriticalAttribute]
    internal static bool ShouldRunNativeShutdown()
    {
        // Either branch is enough. The second branch also needs the native startup state to be
        // uninitialized.
        return (fq() && !cu) || (fr() && !da && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    [return:
    MarshalAsAttribute(UnmanagedType.U1)]
    internal static bool IsModuleInitialized()
    {
        return cq;
    }

    /// <summary>
    /// These reset helpers restore zero or default values. After ResetUnloadCounter, OnDomainUnload
    /// is inert; after ResetUnloadGuard, it can claim the unload work again.
    /// </summary>
    internal static void ResetUnloadCounter()
    {
        UnloadEventsRegistered = 0;
    }

    internal static void ResetUnloadGuard()
    {
        UnloadGuard = 0;
    }

    internal static void ResetNativeStarted()
    {
        NativeStarted = false;
    }

    internal static void ResetInitProgress()
    {
        InitProgress = default(CrtImplementationDetails.Progress);
    }

    internal static void ResetStartupProgress()
    {
        StartupProgress = default(CrtImplementationDetails.Progress);
    }

    internal static void ResetUnloadProgress()
    {
        UnloadProgress = default(CrtImplementationDetails.Progress);
    }

    internal static void ResetRegistrationProgress()
    {
        RegistrationProgress = default(CrtImplementationDetails.Progress);
    }

    [SecuritySafeCriticalAttribute]
    internal static unsafe void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* a)
    {
        // The message is stored before the work, so a failure in fu is reported with this text.
        // LoadNativeModule reports whichever message was set last.
        SetFailureMessage((gcroot*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        fu();
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* a)
    {
        SetFailureMessage((gcroot*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(new System.EventHandler(OnDomainUnload));
    }

    [SecurityCriticalAttribute]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    [SecurityCriticalAttribute]
    internal static unsafe int RunExitCleanup(void* cookie)
    {
        // The exit callbacks run before cu is cleared. When cx is set, the C streams are flushed
        // and the native state is marked uninitialized. cx is then cleared, so a second call skips
        // the flush. The method always returns 0.
        _exit_callback();
        cu = false;
        if (cx)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            cx = false;
        }
        da = false;
        return 0;
    }

    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethodAttribute]
    [SecurityCriticalAttribute]
    internal static void OnDomainUnload(object sender, EventArgs args)
    {
        // Interlocked.Exchange returns the previous value, so only the first caller to see 0
        // proceeds. Later callers see 1 and skip the work.
        if (UnloadEventsRegistered != 0 && Interlocked.Exchange(ref UnloadGuard, 1) == 0)
        {
            // The app exit callback runs on every pass that gets here, but only the caller that
            // brings cv to zero calls gl. For example, if cv goes from 2 to 1, the callback runs
            // and gl is skipped.
            var lastReference = (Interlocked.Decrement(ref cv) == 0);
            RunAppExitCallback();
            if (lastReference)
            {
                gl();
            }
        }
    }

    [DebuggerStepThroughAttribute]
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCriticalAttribute]
    internal static unsafe void CleanupAfterFailure(CrtImplementationDetails.LanguageSupport* a, Exception innerException)
    {
        try
        {
            // This undoes the increment made in LoadNativeModule, using the same sequence as
            // OnDomainUnload. Anything thrown here is wrapped together with the original load
            // failure.
            var lastReference = (Interlocked.Decrement(ref cv) == 0);
            RunAppExitCallback();
            if (lastReference)
            {
                gl();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedLoadFailure(innerException, ex);
        }
        catch
        {
            ThrowNestedLoadFailure(innerException, null);
        }
    }

    [SecurityCriticalAttribute]
    internal static unsafe CrtImplementationDetails.LanguageSupport* CreateLanguageSupport(CrtImplementationDetails.LanguageSupport* a)
    {
        // A GCHandle with no target is written into the first 8 bytes of the block.
        // SetFailureMessage, GetFailureMessage and FreeHandle all read that slot, so this call
        // must come before them.
        AllocHandle((gcroot*)a);
        return a;
    }

    [SecurityCriticalAttribute]
    internal static unsafe void DestroyLanguageSupport(CrtImplementationDetails.LanguageSupport* a)
    {
        FreeHandle((gcroot*)a);
    }

    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    [ReliabilityContractAttribute(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void LoadNativeModule(CrtImplementationDetails.LanguageSupport* a)
    {
        // Records whether cv was incremented, so a failure path decrements only a count it
        // actually took.
        var counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetFailureMessage((gcroot*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try puts the increment and the flag in a finally block, which a thread
            // abort cannot interrupt. This keeps cv and counted consistent.
            try {}
            finally
            {
                Interlocked.Increment(ref cv);
                counted = true;
            }
            gi(a);
        }
        catch (Exception ex0)
        {
            // CleanupAfterFailure can itself throw a nested exception before the
            // ModuleLoadException below is raised. Otherwise, that exception carries the message
            // last stored in the handle.
            if (counted)
            {
                CleanupAfterFailure(a, ex0);
            }
            ThrowModuleLoadErrorWithInner(GetFailureMessage((gcroot*)a), ex0);
        }
        catch
        {
            // This handles a thrown object that is not an Exception. It follows the same path,
            // with no inner exception.
            if (counted)
            {
                CleanupAfterFailure(a, null);
            }
            ThrowModuleLoadErrorWithInner(GetFailureMessage((gcroot*)a), null);
        }
    }

    [SecuritySafeCriticalAttribute]
    internal static unsafe string GetFailureMessage(gcroot* a)
    {
        // The slot holds the GCHandle as a 64-bit integer; the handle's target is cast to string.
        var handlePointer = new IntPtr(*(long*)a);
        var handle = (GCHandle)handlePointer;
        return (string)handle.Target;
    }

    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe gcroot* SetFailureMessage(gcroot* a, string t)
    {
        var handlePointer = new IntPtr(*(long*)a);
        var handle = (GCHandle)handlePointer;
        handle.Target = t;
        return a;
    }

    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe void FreeHandle(gcroot* a)
    {
        var handlePointer = new IntPtr(*(long*)a);
        var handle = (GCHandle)handlePointer;
        // The slot is zeroed after Free so it no longer holds the value of a freed handle.
        handle.Free();
        *(long*)a = 0L;
    }

    [DebuggerStepThroughAttribute]
    [SecuritySafeCriticalAttribute]
    internal static unsafe gcroot* AllocHandle(gcroot* a)
    {
        IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)handlePointer.ToPointer();
        return a;
    }

    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe ValueType GetManagedHandleValue()
    {
        if (ManagedHandlePointer != null)
        {
            var handlePointer = new IntPtr(ManagedHandlePointer);
            return (ValueType)GCHandle.FromIntPtr(handlePointer);
        }
        return null;
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static unsafe void SetManagedHandle(object value)
    {
        // The pointer is cleared before gy runs.
        ManagedHandlePointer = null;
        gy(value);
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    [return:
    MarshalAsAttribute(UnmanagedType.U1)]
    internal static bool HasManagedHandle()
    {
        return gz() != null;
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static void IncrementInitRef()
    {
        // The first acquire creates a handle for a new object and restarts the count, so the first
        // call leaves it at 1 and the next call at 2.
        if (!HasManagedHandle())
        {
            SetManagedHandle(new object());
            InitRefCount = 0;
        }
        InitRefCount++;
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static void DecrementInitRef()
    {
        InitRefCount--;
        if (InitRefCount == 0)
        {
            ha();
        }
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    [return:
    MarshalAsAttribute(UnmanagedType.U1)]
    internal static bool TryAcquireInit()
    {
        // Reports whether a managed handle exists after the count was raised.
        IncrementInitRef();
        return HasManagedHandle();
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static void ReleaseInit()
    {
        DecrementInitRef();
    }

    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe int _initatexit_m()
    {
        var expected = true;
        int result = 0;
        // On success, dm gets the encoded address of a 256-byte table, and dr starts equal to dm.
        // dn = 32 because 256 / 8 gives 32 eight-byte entries. The result is 1 only in this case,
        // and 0 otherwise.
        if (TryAcquireInit() == expected)
        {
            System.IntPtr table = Marshal.AllocHGlobal(256);
            dm = (delegate*<void>*)EncodePointer(table.ToPointer());
            dr = dm;
            dn = 32LU;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThroughAttribute]
    [SecurityCriticalAttribute]
    internal static unsafe int _initatexit_app_domain()
    {
        var expected = true;
        int result = 1;
        // Same layout for the app-domain list. result stays 1 whether or not the acquire
        // succeeded.
        if (TryAcquireInit() == expected)
        {
            System.IntPtr table = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(table.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32LU;
        }
        return result;
    }

    [DebuggerStepThroughAttribute]
    internal static ModuleHandle GetThisModuleHandle()
    {
        ModuleHandle moduleHandle = typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
        return moduleHandle;
    }

    [SecurityCriticalAttribute]
    [DebuggerStepThroughAttribute]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        IntPtr nativeCode;
        RuntimeMethodHandle methodHandle;
        ModuleHandle moduleHandle = GetThisModuleHandle();
        // The pointer's numeric value is treated as a metadata token and resolved against this
        // module. GetFunctionPointer then yields that method's entry address.
        methodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
        nativeCode = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)nativeCode.ToPointer();
    }
}
