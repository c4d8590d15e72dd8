/*
 * Declares fixed-size value types that stand for native blocks, and the managed helpers that
 * surround them. The Wfl wrappers in this document cast blocks from Module1.@new to some of these
 * types and pass them only as pointers. String context nodes copy text into unmanaged memory and
 * release it when disposed, and marshal_context disposes all the nodes it holds.
 * ModuleLoadExceptionHandlerException carries a nested exception through ToString and
 * serialization. ModuleUninitializer keeps a stack of handlers that runs when the domain unloads
 * or the process exits. The only shared state is ModuleUninitializer's static lock and its single
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Runtime.CompilerServices;


namespace WaveFieldLib
{
    /// <summary>
    /// Size fixes the struct at the stated byte count, which is more than its single field takes,
    /// so a pointer to it spans a whole block that managed code never reads field by field.
    /// Wfl.Complex requests 8 bytes from Module1.@new for this type.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size=8)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct Complex
    {
        private float _real;
    }
    [global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 16)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct ComplexDouble
    {
        private double _real;
    }

    /// <summary>
    /// Wfl.CtShiftedFresnelPropDescriptor requests and releases blocks of this type using the
    /// literal 504 rather than sizeof. If this Size changes, those counts have to change with it.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 504)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CtShiftedFresnelPropDescriptor
    {
        private long _ctScaledFftDescriptor;
    }

    /// <summary>
    /// The struct is public but opaque: the single private field is all that is declared, and the
    /// rest of the Size is untyped bytes.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 144)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    public struct FieldParam
    {
        private long _data;
    }

    [global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 16)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    internal struct RMatrix
    {
        private long _data;
        [global::System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Destruct(WaveFieldLib.RMatrix* matrix)
        {
            // The pointer is forwarded to Module1.je with no null test of its own, unlike
            // AssignFrom below.
            global::Module1.je(matrix);
        }
    }
}

namespace std
{
    [global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 32)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    public struct NativeObject32
    {
        private long _ptr;
        [global::System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignFrom(std.NativeObject32* target, std.NativeObject32* source)
        {
            // A null target makes the call a no-op. The source pointer is not tested here and goes
            // on to Module1.el as given.
            if (target != null)
            {
                global::Module1.el(target, source);
            }
        }
    }
}

namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base()
        {
        }
        public static bool _Needs_Context = true;
    }
}

namespace msclr.interop
{
    /// <summary>
    /// Both Dispose paths pass _ptr to Module1.NativeFreeRaw, one inline and one through
    /// DeleteImpl, so the flag does not change what is released.
    /// </summary>
    internal class NarrowStringContextNode: context_node_base, IDisposable
    {
        private unsafe void Delete()
        {
            global::Module1.NativeFreeRaw((void*)this._ptr);
            global::System.GC.KeepAlive(this);
        }

        private unsafe void DeleteImpl()
        {

            global::Module1.NativeFreeRaw((void*)this._ptr);
            global::System.GC.KeepAlive(this);
        }

        private unsafe sbyte* _ptr;
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // KeepAlive keeps this node reachable until the native release has returned.
                global::Module1.NativeFreeRaw((void*)_ptr);
                global::System.GC.KeepAlive(this);
                return;
            }
            this.DeleteImpl();
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }

    internal class WideStringContextNode: context_node_base, IDisposable
    {
        /// <summary>
        /// Copies the string into unmanaged memory as null-terminated UTF-16, keeps the pointer in
        /// _ip for release, and writes the same pointer through _to_object. The caller's char* is
        /// therefore only valid until this node is disposed. A null string yields IntPtr.Zero,
        /// which DeleteImpl then skips.
        /// </summary>
        public unsafe WideStringContextNode(char** _to_object, string _from_object)
        {
            global::System.IntPtr buffer = global::System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);
            this._ip = buffer;
            *_to_object = (char*)this._ip.ToPointer();
            global::System.GC.KeepAlive(this);
        }

        private void Delete()
        {
            this.DeleteImpl();
        }

        private void DeleteImpl()
        {
            IntPtr native = this._ip;
            // The Zero test covers the null-string case from the constructor, so FreeHGlobal is
            // only given a buffer that StringToHGlobalUni actually returned.
            if (native != IntPtr.Zero)
            {
                global::System.Runtime.InteropServices.Marshal.FreeHGlobal(native);
            }
            global::System.GC.KeepAlive(this);
        }

        private IntPtr _ip;
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DeleteImpl();
                return;
            }
            this.DeleteImpl();
        }

        public void Dispose()
        {
            // The buffer is released before SuppressFinalize runs, so the runtime skips
            // finalization only after the memory is already gone.
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}

namespace msclr.interop
{
    /// <summary>
    /// Items added to _clean_up_list are released together when the context itself is disposed.
    /// </summary>
    internal class marshal_context: IDisposable
    {
        public marshal_context()
        {
        }

        /// <summary>
        /// Internal, so marshaling code in this assembly can append nodes. Delete walks it front to
        /// back and leaves every entry in place.
        /// </summary>
        internal readonly global::System.Collections.Generic.LinkedList<object> _clean_up_list = new global::System.Collections.Generic.LinkedList<object>();
        private void Delete()
        {
            foreach (object item in this._clean_up_list)
            {
                // Entries that are not IDisposable are skipped rather than rejected, so mixed
                // content does not throw here.
                global::System.IDisposable disposable = (item as global::System.IDisposable);
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            global::System.GC.KeepAlive(this);
        }

        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path walks the list. With false, nothing happens in this method.
            if (disposing)
            {
                this.Delete();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}


[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 36)]
[global::System.Runtime.CompilerServices.UnsafeValueType]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct FixedBlock36
{
		private long _ptype_info;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 47)]
[global::System.Runtime.CompilerServices.NativeCppClass]
[global::System.Runtime.CompilerServices.UnsafeValueType]
internal struct FixedBlock47
{
		private long _name_or_chain;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 28)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct FixedBlock28A
{
		private int _name;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 20)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct FixedBlock20
{
		private int _data_member;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 28)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct FixedBlock28B
{
		private int _range;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 12)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct FixedBlock12
{
		private int _vdispOffset;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 64)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct EHExceptionRecord
{
		private long _params;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 8)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct ICLRRuntimeHost
{
		private long _pv;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 8)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct ICorRuntimeHost
{
		private long _magic;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 8)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct IUnknown
{
		private long _vftable;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 16)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
		private long _ExceptionRecord;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 16)]
[global::System.Runtime.CompilerServices.NativeCppClass]
[global::System.Runtime.CompilerServices.UnsafeValueType]
internal struct _GUID
{
		private int _s3;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 16)]
[global::System.Runtime.CompilerServices.UnsafeValueType]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct __s_GUID
{
		private int _Data3;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 16)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct __std_exception_data
{
		private long __what;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 8)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct _iobuf
{
		private long _ptr;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 36)]
[global::System.Runtime.CompilerServices.UnsafeValueType]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct _s__CatchableType
{
		private int _nOffsets;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 36)]
[global::System.Runtime.CompilerServices.NativeCppClass]
[global::System.Runtime.CompilerServices.UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor
{
		private int _where;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 20)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
		private int _numBaseClasses;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 36)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
		private int _offset;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 28)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct _s__ThrowInfo
{
		private int _pmfnUnwind;
}

[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 8)]
[global::System.Runtime.CompilerServices.NativeCppClass]
internal struct gcroot
{
		private long _handle;
}

namespace CrtImplementationDetails
{
		[global::System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 8)]
		[global::System.Runtime.CompilerServices.NativeCppClass]
		internal struct LanguageSupport
		{
				private long _Code;
		}
}


namespace CrtImplementationDetails
{
    /// <summary>
    /// The primary failure travels as InnerException, and the protected constructor restores it
    /// from serialized data.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException: global::System.Exception
    {
        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException): base(message, innerException)
        {
        }

        public ModuleLoadException(string message): base(message)
        {
        }
        /// <summary>
        /// Message text for a second exception that arises while the first is being handled.
        /// Nothing in this class formats it.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
    }
}

namespace CrtImplementationDetails
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException: ModuleLoadException
    {
        /// <summary>
        /// Slot 0 takes the exception's type, 1 the Message, 2 the InnerException text and 3 the
        /// NestedException text. With neither an inner nor a nested exception, both framed sections
        /// print their start and end markers with an empty line between them.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        {
            // Reads the same key that GetObjectData writes. If the two names differ,
            // SerializationInfo.GetValue throws instead of finding the value.
            NestedException = (global::System.Exception)info.GetValue("NestedException", typeof(global::System.Exception));
            global::System.GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException): base(message, innerException)
        {
            NestedException = nestedException;
        }

        private System.Exception _NestedException;
        public System.Exception NestedException
        {
            get
            {
                return this._NestedException;
            }
            set
            {
                this._NestedException = value;
            }
        }

        public override string ToString()
        {
            string innerExceptionText;
            // A null InnerException or NestedException gives empty text, so ToString never fails
            // on a missing exception.
            if (this.InnerException != null)
            {
                innerExceptionText = this.InnerException.ToString();
            }
            else
            {
                innerExceptionText = string.Empty;
            }
            string nestedExceptionText;
            if (this.NestedException != null)
            {
                nestedExceptionText = this.NestedException.ToString();
            }
            else
            {
                nestedExceptionText = string.Empty;
            }
            // GetType() in slot 0 prints the runtime type's full name, so a derived exception
            // shows its own name, not this class's.
            string result = global::System.String.Format(formatString, this.GetType()
           , Message is null ? String.Empty : Message, innerExceptionText is null ? String.Empty : innerExceptionText, nestedExceptionText is null ? String.Empty : nestedExceptionText);
            global::System.GC.KeepAlive(this);
            return result;
        }

        [global::System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base data is written first. The nested exception is then added with Exception as its
            // declared type, the same type the serialization constructor asks for.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(global::System.Exception));
            global::System.GC.KeepAlive(this);
        }
    }

}

namespace CrtImplementationDetails
{
    /// <summary>
    /// Because this is a Stack, enumeration yields the most recently pushed handler first, so
    /// handlers run in reverse order of registration.
    /// </summary>
    internal class ModuleUninitializer: global::System.Collections.Stack
    {
        /// <summary>
        /// Guards both pushing and the run over the handlers, so these never overlap on different
        /// threads.
        /// </summary>
        static object _lock;

        [global::System.Security.SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            bool taken = false;
            // PrepareConstrainedRegions marks the following try as a constrained region. Enter
            // with ref taken sets the flag only once the lock is held, so the finally releases
            // only a lock that was actually acquired.
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                global::System.Threading.Monitor.Enter(ModuleUninitializer._lock, ref taken);
                // The handler is prepared for use inside a constrained region before it is stored,
                // so running it at unload does not need that preparation.
                global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (taken)
                {
                    global::System.Threading.Monitor.Exit(ModuleUninitializer._lock);
                }
            }
        }
        [global::System.Security.SecurityCritical]
        static ModuleUninitializer()
        {
            ModuleUninitializer._lock = new System.Object();
            ModuleUninitializer._ModuleUninitializer = new global::CrtImplementationDetails.ModuleUninitializer();
        }

        [global::System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate is attached to both DomainUnload and ProcessExit, so whichever fires
            // runs the whole stack. The handlers are never popped, so if both events fire the
            // stack runs twice.
            System.EventHandler handler = new System.EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [global::System.Security.SecurityCritical]
        [global::System.Runtime.ConstrainedExecution.PrePrepareMethod]
        private void SingletonDomainUnload(object source, System.EventArgs arguments)
        {
            bool taken = false;
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                global::System.Threading.Monitor.Enter(ModuleUninitializer._lock, ref taken);
                // Each handler receives the event's own source and arguments. An exception from
                // one handler skips the rest, and the finally still releases the lock.
                foreach (global::System.EventHandler item in ((global::System.Collections.IEnumerable)this))
                {
                    item(source, arguments);
                }
            }
            finally
            {
                if (taken)
                {
                    global::System.Threading.Monitor.Exit(ModuleUninitializer._lock);
                }
            }
        }

        internal static ModuleUninitializer _ModuleUninitializer;
    }

}
