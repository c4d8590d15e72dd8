namespace Wfl
{
    using System;

    /// <summary>
    /// 補間関数オブジェクト
    /// </summary>
    public class InterpolFunc : IDisposable
    {
        /// <summary>
        /// Points to an 8-byte native block that this object allocates and frees.
        /// </summary>
        internal unsafe WaveFieldLib.InterpolFunc* _interpolfunc;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public unsafe InterpolFunc()
        {
            // Only raw memory of 8 bytes is allocated; no native constructor runs on it.
            _interpolfunc = (WaveFieldLib.InterpolFunc*)global::Module1.@new(8);
            global::System.GC.KeepAlive(this);
        }
        private void Delete()
        {
            DeleteImpl();
        }
        private unsafe void DeleteImpl()
        {
            // Freed with the same size, 8, that was allocated. The field is cleared so that a
            // second Dispose hands null to delete.
            global::Module1.delete((void*)_interpolfunc, 8);
            _interpolfunc = null;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="WaveFieldLib.InterpolFunc"/> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Both branches do the same work, so disposing and finalizing free the same native
            // block.
            if (disposing)
            {
                DeleteImpl();
            }
            else
            {
                DeleteImpl();
            }
        }

        /// <summary>
        /// Releases resources before the process is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is no longer needed; KeepAlive keeps the
            // object reachable until the native memory has been freed.
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }

}

namespace Wfl
{
    using System;

    /// <summary>
    /// Wflライブラリ、グローバル
    /// </summary>
    public class Global
    {
        /// <summary>
        /// 円周率.
        /// </summary>
        public static double Pi;
        /// <summary>
        /// 度からラジアンへの変換
        /// </summary>
        public static double Deg;
        
        /// <summary>
        /// K 係数
        /// 1024
        /// </summary>
        public static uint Ki;
        /// <summary>
        /// KiB 係数
        /// 1024
        /// </summary>
        public static uint KiB;
        /// <summary>
        /// KByte 係数
        /// 1024
        /// </summary>
        public static uint KByte;
        /// <summary>
        /// M 係数
        /// 1,048,576
        /// </summary>
        public static uint Mi;
        /// <summary>
        /// MiB 係数
        /// 1,048,576
        /// </summary>
        public static uint MiB;
        /// <summary>
        /// MByte 係数
        /// 1,048,576
        /// </summary>
        public static uint MByte;
        /// <summary>
        /// G 係数
        /// 1,073,741,824
        /// </summary>
        public static ulong Gi;
        /// <summary>
        ///  GiB 係数
        ///  1,073,741,824
        /// </summary>
        public static ulong GiB;
        /// <summary>
        /// GByte 係数
        /// 1,073,741,824
        /// </summary>
        public static ulong GByte;
        /// <summary>
        /// T 係数
        /// 1,099,511,627,776
        /// </summary>
        public static ulong Ti;
        /// <summary>
        /// TiB 係数
        /// 1,099,511,627,776
        /// </summary>
        public static ulong TiB;
        /// <summary>
        /// TByte 係数
        /// 1,099,511,627,776
        /// </summary>
        public static ulong TByte;
        /// <summary>
        /// Tick Per Seconds Value.
        /// The tick per sencods, in double value.
        /// </summary>
        public static double TickSec
        {
            get
            {
                // Ticks per second as a double, so a tick count divided by it gives seconds.
                return global::Module1.os();
            }
        }
        /// <summary>
        /// LogFile Value.
        /// Gets the log file descriptor.
        /// </summary>
        /// <returns>ログファイル記述子を取得する</returns>
        public static unsafe System.IntPtr LogFile
        {
            get
            {
                // A raw native descriptor is wrapped as-is; this wrapper does not own it and must
                // not close it.
                return new System.IntPtr(global::Module1.oo());
            }
        }
        /// <summary>
        /// The platform object.
        /// </summary>
        public static global::Wfl.Platform PlatformObject
        {
            get
            {
                return (global::Wfl.Platform)global::Module1.po();
            }
        }
        /// <summary>
        /// The platform string.
        /// </summary>
        public static unsafe string PlatformString
        {
            get
            {
                // Copies the native character string into a managed string, so the result does not
                // depend on native memory.
                return new string(global::Module1.pr());
            }
        }
        /// <summary>
        /// Gets the create env enum object.
        /// </summary>
        public static global::Wfl.DevelopEnv CreateEnv
        {
            get
            {
                return (global::Wfl.DevelopEnv)global::Module1.of();
            }
        }
        /// <summary>
        /// Gets the create env message string.
        /// </summary>
        public static unsafe string CreateEnvString
        {
            get
            {
                return new string(global::Module1.od());
            }
        }
        /// <summary>
        /// Gets the development environment enum object.
        /// </summary>
        public static global::Wfl.DevelopEnv DevelopEnvObject
        {
            get
            {
                return (global::Wfl.DevelopEnv)global::Module1.ps();
            }
        }
        /// <summary>
        /// Gets the development environment message string.
        /// </summary>
        public static unsafe string DevelopEnvString
        {
            get
            {
                return new string(global::Module1.oq());
            }
        }
        /// <summary>
        /// Gets the target environment enum object.
        /// </summary>
        public static global::Wfl.DevelopEnv TargetEnv
        {
            get
            {
                return (global::Wfl.DevelopEnv)global::Module1.oi();
            }
        }
        /// <summary>
        /// Gets the target environment message string.
        /// </summary>
        public static unsafe string TargetEnvString
        {
            get
            {
                return new string(global::Module1.np());
            }
        }
        /// <summary>
        /// Gets the CPU type enum object.
        /// </summary>
        public static global::Wfl.CpuType CpuTypeObject
        {
            get
            {
                return (global::Wfl.CpuType)global::Module1.pn();
            }
        }
        /// <summary>
        /// Gets the CPU type message string.
        /// </summary>
        public static unsafe string CpuTypeString
        {
            get
            {
                return new string(global::Module1.pw());
            }
        }
        /// <summary>
        /// Gets the create env version message string.
        /// </summary>
        public static unsafe string CreateEnvVersionString
        {
            get
            {
                return new string(global::Module1.oj());
            }
        }
        /// <summary>
        /// Gets the create time stamp string.
        /// </summary>
        public static unsafe string CreateTimeStamp
        {
            get
            {
                return new string(global::Module1.pm());
            }
        }
        /// <summary>
        /// Gets the major version number of WaveFieldLib.
        /// </summary>
        public static int MajorVersion
        {
            get
            {
                return global::Module1.pu();
            }
        }
        /// <summary>
        /// Gets the minor version number of WaveFieldLib.
        /// </summary>
        public static int MinorVersion
        {
            get
            {
                return global::Module1.pt();
            }
        }
        /// <summary>
        /// Gets the patch number.
        /// </summary>
        public static int PatchNumber
        {
            get
            {
                return global::Module1.oe();
            }
        }
        /// <summary>
        /// Gets the version string.
        /// </summary>
        public static unsafe string VersionString
        {
            get
            {
                return new string(global::Module1.qe());
            }
        }
        /// <summary>
        /// Gets and sets the FFT module enum object.
        /// </summary>
        public static global::Wfl.FftLib FftLibObject
        {
            get
            {
                return (global::Wfl.FftLib)global::Module1.pb();
            }
            set
            {
                global::Module1.ou((global::WaveFieldLib.FftLib)value);
            }
        }
        
        /// <summary>
        /// Gets the number of the maximum threads in the current system.
        /// </summary>
        public static int NumProcs
        {
            get
            {
                return global::Module1.ow();
            }
        }
        /// <summary>
        /// Sets the number of threads.
        /// </summary>
        /// <param name="th">The number of threads.</param>
        public static void SetNumThreads(int th)
        {
            // The overload with no argument leaves the thread count to the native default.
            global::Module1.zp(th);
        }
        /// <summary>
        /// Sets the number of threads.
        /// </summary>
        public static void SetNumThreads()
        {
            global::Module1.zp();
        }
        /// <summary>
        /// Gets the number of threads.
        /// </summary>
        public static int NumThreads
        {
            get
            {
                return global::Module1.op();
            }
        }
        /// <summary>
        /// Gets and sets the dynamic threads flag which permits that the
        /// number of threads is changed without shutting down the library.
        /// </summary>
        public static bool DynamicThreads
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return global::Module1.ol();
            }
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                global::Module1.pq(value);
            }
        }
        /// <summary>
        /// Gets and sets the error handling mode.
        /// </summary>
        public static global::Wfl.ErrorHandling ErrorHandlingObject
        {
            get
            {
                return (global::Wfl.ErrorHandling)global::Module1.ok();
            }
            set
            {
                global::Module1.ot((global::WaveFieldLib.ErrorHandling)value);
            }
        }
        /// <summary>
        /// Sets the random seed
        /// </summary>
        public static int RandomSeed
        {
            set
            {
                global::Module1.pv(value);
            }
        }
        /// <summary>
        /// Tolerance of position.
        /// </summary>
        public static double PositionTolerance
        {
            get
            {
                return global::Module1.oc();
            }
            set
            {
                global::Module1.pc(value);
            }
        }
        /// <summary>
        /// Starts the library with message level 1.
        /// </summary>
        public static void Start()
        {
            // Start without an argument is the same as Start(1).
            global::Module1.zt(1);
        }
        /// <summary>
        /// Starts the library with given message level.
        /// </summary>
        public static void Start(int MsgLevel)
        {
            global::Module1.zt(MsgLevel);
        }
        /// <summary>
        /// Push the number of threads. This function push the current number of threads.
        /// </summary>
        /// <param name="thn">The new number of threads.</param>
        public static void PushNumThreads(int thn)
        {
            // Saves the current thread count on a stack and sets thn. Each push needs a matching
            // PopNumThreads, which restores the saved value.
            global::Module1.zo(thn);
        }
        /// <summary>
        /// Pull the number of threads.
        /// </summary>
        public static int PullNumThreads()
        {
            return global::Module1.zn();
        }
        /// <summary>
        /// Pop the number of threads.
        /// </summary>
        public static int PopNumThreads()
        {
            return global::Module1.zm();
        }
        /// <summary>
        /// Returns the error message string.
        /// </summary>
        /// <param name="n">An error code of WaveFieldLib</param>
        public static unsafe string GetErrorString(global::Wfl.ErrorCode n)
        {
            return new string(global::Module1.zk((global::WaveFieldLib.ErrorCode)n));
        }
        /// <summary>
        /// Memory allocation.
        /// </summary>
        /// <param name="size">Memory size to allocate.</param>
        /// <returns>Allocated memory pointer.</returns>
        public static unsafe System.IntPtr Malloc(ulong size)
        {
            // The second argument is always 0 here. Memory from Malloc must be released with Free,
            // not with Marshal or delete.
            return new System.IntPtr(global::Module1.zj(size, 0));
        }
        /// <summary>
        /// Memory deallocation.
        /// </summary>
        /// <param name="ptr">Pointer to deallocate the memory.</param>
        public static unsafe void Free(System.IntPtr ptr)
        {
            global::Module1.zi((void*)ptr);
        }
        
        
        /// <summary>
        ///  static
        ///  </summary>
        static Global()
        {
            // Byte multiples of 1024: T is 2^40 = 1,099,511,627,776, G is 2^30, M is 2^20 and K is
            // 2^10. The T values need a ulong because they exceed uint.
            Global.TByte = 1099511627776L;
            Global.TiB = 1099511627776L;
            Global.Ti = 1099511627776L;
            Global.GByte = 1073741824U;
            Global.GiB = 1073741824U;
            Global.Gi = 1073741824U;
            Global.MByte = 1048576U;
            Global.MiB = 1048576U;
            Global.Mi = 1048576U;
            Global.KByte = 1024U;
            Global.KiB = 1024U;
            Global.Ki = 1024U;
            Global.Pi = System.Math.PI;
            // Degrees to radians: multiplying by Deg gives, for example, 180 * Deg = Pi.
            Global.Deg = Global.Pi / 180.0;
        }
	}
}

namespace Wfl
{
    using System;
    
    /// <summary>
    /// 位相クラス.
    /// 位相の値を取得するには, double への型キャスト (=(double)phase) を行うことに注意されたい.
    /// </summary>
    public class Phase : global::System.IDisposable
    {
        internal unsafe WaveFieldLib.Phase* _phase;
        /// <summary>
        /// The phase value is read through the explicit double cast, which asks the native object;
        /// this field is never set.
        /// </summary>
        private double phs;
        
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="phase">位相</param>
        public unsafe Phase(float phase)
        {
            // Allocate first, then run the native constructor on the block. If qg throws,
            // constructed stays false and the finally frees the 8 bytes, so a failed construction
            // leaks nothing.
            WaveFieldLib.Phase* memory = (WaveFieldLib.Phase*)global::Module1.@new(8);
            bool constructed = false;
            try {
                if (memory != null) {
                    memory = global::Module1.qg(memory, phase);
                    constructed = true;
                } else {
                    // A failed allocation leaves _phase null; later calls then pass null to native
                    // code.
                    memory = null;
                    constructed = true;
                }
            } finally {
                if (!constructed) {
                    global::Module1.delete(memory, 8);
                }
            }

            _phase = memory;
            global::System.GC.KeepAlive(this);
        }
        
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="phase">位相</param>
        public unsafe Phase(double phase)
        {
            WaveFieldLib.Phase* memory = (WaveFieldLib.Phase*)global::Module1.@new(8);
            bool constructed = false;
            try {
                if (memory != null) {
                    memory = global::Module1.qg(memory, phase);
                    constructed = true;
                } else {
                    memory = null;
                    constructed = true;
                }
            } finally {
                if (!constructed) {
                    global::Module1.delete(memory, 8);
                }
            }

            _phase = memory;
            global::System.GC.KeepAlive(this);
        }
        
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public unsafe Phase()
        {
            WaveFieldLib.Phase* memory = (WaveFieldLib.Phase*)global::Module1.@new(8);
            bool constructed = false;
            try {
                if (memory != null) {
                    memory = global::Module1.qg(memory);
                    constructed = true;
                } else {
                    memory = null;
                    constructed = true;
                }
            } finally {
                if (!constructed) {
                    global::Module1.delete(memory, 8);
                }
            }

            _phase = memory;
            global::System.GC.KeepAlive(this);
        }
        private void Delete()
        {
            DeleteImpl();
        }
        private unsafe void DeleteImpl()
        {
            // Only the memory is freed with the matching size of 8; no native destructor is called
            // for Phase.
            global::Module1.delete((void*)_phase, 8);
            _phase = null;
        }

        public static unsafe explicit operator double(global::Wfl.Phase phs)
        {
            // Passing a disposed Phase hands a null pointer to native code.
            return global::Module1.ke(phs._phase);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="WaveFieldLib.Phase"/> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DeleteImpl();
            }
            else
            {
                DeleteImpl();
            }
        }

        /// <summary>
        /// Releases resources before the process is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}

namespace Wfl
{
    using System;

    /// <summary>
    /// 3次元ベクトルデータ
    /// </summary>
    public class Vector : global::System.IDisposable
    {
        internal unsafe WaveFieldLib.Vector* _vector;
        /// <summary>
        /// True only when this object allocated the native vector. Wrappers made with the internal
        /// pointer constructor leave freeing to whoever owns the memory.
        /// </summary>
        internal bool _owns;
        /// <summary>
        /// ベクトル値を指定して生成する
        /// </summary>
        public unsafe Vector(double ax, double ay, double az)
        {
            // The native vector is 24 bytes, three doubles. It is freed in the finally block if jh
            // throws.
            WaveFieldLib.Vector* memory = (WaveFieldLib.Vector*)global::Module1.@new(24);
            bool constructed = false;
            try {
                if (memory != null) {
                    memory = global::Module1.jh(memory, ax, ay, az);
                    constructed = true;
                } else {
                    memory = null;
                    constructed = true;
                }
            } finally {
                if (!constructed) {
                    global::Module1.delete(memory, 24);
                }
            }

            _vector = memory;
            _owns = true;
        }
        
        /// <summary>
        /// デフォルトコンストラクタ。
        /// ベクトル値を全て0に初期化して生成する。
        /// </summary>
        public unsafe Vector()
        {
            WaveFieldLib.Vector* memory = (WaveFieldLib.Vector*)global::Module1.@new(24);
            bool constructed = false;
            try {
                if (memory != null) {
                    memory = global::Module1.jh(memory, 0, 0, 0);
                    constructed = true;
                } else {
                    memory = null;
                    constructed = true;
                }
            } finally {
                if (!constructed) {
                    global::Module1.delete(memory, 24);
                }
            }

            _vector = memory;
            _owns = true;
        }
        
        
        internal unsafe Vector(WaveFieldLib.Vector* p)
        {
            // Borrows p without taking ownership; p must stay valid as long as this wrapper is
            // used.
            _vector = p;
            _owns = false;
        }
        
        /// <summary>
        /// ベクトルのx値。
        /// </summary>
        public unsafe double X
        {
            get
            {
                double retval = global::Module1.mm(_vector);
                // Keeps the wrapper alive until the native call returns, so a finalizer cannot
                // free _vector while the call is using it.
                global::System.GC.KeepAlive(this);
                return retval;
            }
            set
            {
                global::Module1.mp(_vector, value);
                global::System.GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// ベクトルのy値。
        /// </summary>
        public unsafe double Y
        {
            get
            {
                double retval = global::Module1.mn(_vector);
                global::System.GC.KeepAlive(this);
                return retval;
            }
            set
            {
                global::Module1.mq(_vector, value);
                global::System.GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// ベクトルのz値。
        /// </summary>
        public unsafe double Z
        {
            get
            {
                double retval = global::Module1.mo(_vector);
                global::System.GC.KeepAlive(this);
                return retval;
            }
            set
            {
                global::Module1.mr(_vector, value);
                global::System.GC.KeepAlive(this);
            }
        }

        private void Delete()
        {
            DeleteImpl();
        }
        private unsafe void DeleteImpl()
        {
            // Frees only memory this object owns, and only once, because the pointer is cleared
            // after freeing.
            if (_owns) {
                WaveFieldLib.Vector* vector = _vector;
                if (vector != null) {
                    global::Module1.delete(vector, 24);
                    _vector = null;
                }
            }
        }

        /// <summary>
        /// 乗算演算子。
        /// 内積演算子。
        /// </summary>
        public static unsafe double operator *(global::Wfl.Vector lhs, global::Wfl.Vector rhs)
        {
            // Returns the dot product, a scalar. Both operands must be non-null and not disposed;
            // there is no null check for the C# null.
            return global::Module1.mv(lhs._vector, rhs._vector);
        }
        /// <summary>
        /// ベクトルの比較。同じならtrue、異なればfalse。
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public static unsafe bool operator ==(global::Wfl.Vector lhs, global::Wfl.Vector rhs)
        {
            // A null operand equals only null.
            if (lhs is null || rhs is null) return lhs is null && rhs is null;
            return global::Module1.nb(lhs._vector, rhs._vector);
        }
        /// <summary>
        /// ベクトルの比較。異なればtrue、同じならfalse。
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public static unsafe bool operator !=(global::Wfl.Vector lhs, global::Wfl.Vector rhs)
        {
            if (lhs is null || rhs is null) return !(lhs is null && rhs is null);
            return global::Module1.nc(lhs._vector, rhs._vector);
        }
        
        /// <summary>
        /// Gets and sets the length of this vector.
        /// </summary>
        /// <returns>This length of the vector.</returns>
        public unsafe double Length
        {
            get
            {
                double retval = global::Module1.st(_vector);
                global::System.GC.KeepAlive(this);
                return retval;
            }
            set
            {
                // Setting the length scales the vector in native code; a zero vector has no
                // direction to scale along.
                global::Module1.ss(_vector, value);
                global::System.GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// This function gets the square value of this vector.
        /// </summary>
        public unsafe double GetSquare()
        {
            double retval = global::Module1.sr(_vector);
            global::System.GC.KeepAlive(this);
            return retval;
        }
        /// <summary>
        /// This function is just that same as GetSquare().
        /// </summary>
        public unsafe double SqureLength
        {
            get
            {
                double retval = global::Module1.sr(_vector);
                global::System.GC.KeepAlive(this);
                return retval;
            }
        }
        /// <summary>
        /// This function normalizes this vector.
        /// </summary>
        public unsafe global::Wfl.Vector Normalize()
        {
            global::Module1.sq(_vector);
            global::System.GC.KeepAlive(this);
            // Normalizes in place and returns this same object, not a copy.
            return this;
        }
        /// <summary>
        /// This function calculates the distance between this vector (it is assumed a position) and the line.
        /// </summary>
        /// <param name="line">A line to be calculated.</param>
        /// <returns>The distance between this vector (it is assumed a position) and the line.</returns>
        public unsafe double GetDistance(global::Wfl.Line line)
        {
            double retval = global::Module1.so(_vector, line._line);
            global::System.GC.KeepAlive(this);
            return retval;
        }
        /// <summary>
        /// This function calculates the distance between this vector (it is assumed a position) and the plane.
        /// </summary>
        /// <param name="plane">A plane to be calculated.</param>
        /// <returns>The distance between this vector (it is assumed a position) and the plane.</returns>
        public unsafe double GetDistance(global::Wfl.Plane plane)
        {
            double retval = global::Module1.so(_vector, plane._plane);
            global::System.GC.KeepAlive(this);
            return retval;
        }
        /// <summary>
        /// This function calculates the distance between this vector (it is assumed a position) and the point.
        /// </summary>
        /// <param name="p">A point to be calculated.</param>
        /// <returns>The distance between this vector (it is assumed a position) and the point.</returns>
        public unsafe double GetDistance(global::Wfl.Point p)
        {
            // A Point is passed by its underlying vector, so the distance is measured between the
            // two positions.
            double retval = global::Module1.so(_vector, p._vector);
            global::System.GC.KeepAlive(this);
            return retval;
        }
        /// <summary>
        /// This function checks that this vector (it is assumed the position on the inline)
        /// is on the extention of the line.
        /// </summary>
        /// <param name="line">A line to be check.</param>
        /// <returns>If this vector (it is assumed the position on the inline) is on the extention of the line, this function returns true. Otherwise, this function returns false.</returns>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool IsInline(global::Wfl.Line line)
        {
            bool retval = global::Module1.sn(_vector, line._line);
            global::System.GC.KeepAlive(this);
            return retval;
        }
        /// <summary>
        /// This function checks that this vector (it is assumed the position on the plane)
        /// is on the extention of the plane.
        /// </summary>
        /// <param name="plane">A plane to be check.</param>
        /// <returns>If this vector (it is assumed the position on the plane) is on the extention of the plane, this function returns true. Otherwise, this function returns false.</returns>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool IsInplane(global::Wfl.Plane plane)
        {
            bool retval = global::Module1.sm(_vector, plane._plane);
            global::System.GC.KeepAlive(this);
            return retval;
        }
        /// <summary>
        /// This function check that this vector is zero with size.
        /// </summary>
        /// <returns>If this vector is zero with size, this function returns true. Otherwise, this function returns false.</returns>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool IsEmpty()
        {
            bool retval = global::Module1.sl(_vector);
            global::System.GC.KeepAlive(this);
            return retval;
        }
        
        /// <summary>
        /// 文字列出力。
        /// </summary>
        /// <returns>"(x, y, z)" という形式の文字列。</returns>
        public override unsafe string ToString()
        {
            // Components are read in z, y, x order, but the text is still "(x, y, z)", for example
            // "(1, 2, 3)".
            double z = global::Module1.mo(_vector);
            global::System.GC.KeepAlive(this);
            double y = global::Module1.mn(_vector);
            global::System.GC.KeepAlive(this);
            double x = global::Module1.mm(_vector);
            global::System.GC.KeepAlive(this);
            string infix = ", ";
            string retval = "(" + x + infix + y + infix + z + ")";
            global::System.GC.KeepAlive(this);
            return retval;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="WaveFieldLib.Vector"/> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DeleteImpl();
            }
            else
            {
                DeleteImpl();
            }
        }

        /// <summary>
        /// Releases resources before the process is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Point.
    /// </summary>
    public class Point : global::Wfl.Vector
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Point(global::Wfl.Vector v) : base(v.X, v.Y, v.Z)
        {}
        /// <summary>
        /// Constructor.
        /// </summary>
        public Point(double x, double y, double z) : base(x, y, z)
        {}
        /// <summary>
        /// Constructor.
        /// </summary>
        public Point() : base()
        {}
    }
	
    /// <summary>
    /// SFrequency.
    /// </summary>
    public class SFrequency : global::Wfl.Vector
    {
        internal unsafe WaveFieldLib.SFrequency* _sfrequency;

        /// <summary>
        /// The spatial frequency (u, v, w) of a plane wave of the wavelength; w follows from
        /// u^2 + v^2 + w^2 = 1/wavelength^2. X, Y, Z read u, v, w.
        /// </summary>
        public unsafe SFrequency(double u, double v, double wavelength) : base((WaveFieldLib.Vector*)null)
        {
            WaveFieldLib.SFrequency* memory = (WaveFieldLib.SFrequency*)global::Module1.@new(32);
            _sfrequency = global::Module1.ConstructSFrequency(memory, u, v, wavelength);
            _vector = (WaveFieldLib.Vector*)_sfrequency;
            global::System.GC.KeepAlive(this);
        }
        
        private void Delete()
        {
            DeleteImpl();
        }
        private unsafe void DeleteImpl()
        {
            // Frees the 32-byte frequency block. _vector is also cleared, so the base class does
            // not use or free that pointer afterward.
            WaveFieldLib.SFrequency* sfrequency = _sfrequency;
            if (sfrequency != null) {
                global::Module1.delete(sfrequency, 32);
                _sfrequency = null;
                _vector = null;
            }
        }
        /// <summary>
        /// The U value.
        /// </summary>
        public unsafe double U
        {
            get
            {
                // U is the first double of the native block.
                double retval = ((double*)_sfrequency)[0];
                global::System.GC.KeepAlive(this);
                return retval;
            }
            set
            {
                (((double*)_sfrequency)[0]) = value;
                global::Module1.eg(_sfrequency);
                global::System.GC.KeepAlive(this);
            }
        }
        
        /// <summary>
        /// Normalizes this spatial frequency.
        /// </summary>
        public unsafe void Normalize()
        {
            global::Module1.eg(_sfrequency);
            global::System.GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="WaveFieldLib.SFrequency"/> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally block makes sure the base Vector cleanup runs even if freeing the
                // frequency throws.
                try
                {
                    DeleteImpl();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    DeleteImpl();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }

}

namespace Wfl
{
    using System;

    /// <summary>
    /// 回転行列
    /// </summary>
    public partial class RMatrix : global::System.IDisposable
    {
        internal unsafe WaveFieldLib.RMatrix* _rmatrix;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public unsafe RMatrix(global::Wfl.Vector dest, global::Wfl.Vector source)
        {
            // A rotation matrix that turns source onto dest. The 16-byte block is freed in the
            // finally block if pz throws.
            WaveFieldLib.RMatrix* memory = (WaveFieldLib.RMatrix*)global::Module1.@new(16);
            bool constructed = false;
            try {
                if (memory != null) {
                    memory = global::Module1.pz(memory, dest._vector, source._vector);
                    constructed = true;
                } else {
                    memory = null;
                    constructed = true;
                }
            } finally {
                if (!constructed) {
                    global::Module1.delete(memory, 16);
                }
            }

            _rmatrix = memory;
            global::System.GC.KeepAlive(this);
        }
        
        /// <summary>
        /// コンストラクタ。
        /// デフォルトの回転行列を初期化します。
        /// </summary>
        public unsafe RMatrix()
        {
            WaveFieldLib.RMatrix* memory = (WaveFieldLib.RMatrix*)global::Module1.@new(16);
            bool constructed = false;
            try {
                if (memory != null) {
                    memory = global::Module1.pz(memory);
                    constructed = true;
                } else {
                    memory = null;
                    constructed = true;
                }
            } finally {
                if (!constructed) {
                    global::Module1.delete(memory, 16);
                }
            }

            _rmatrix = memory;
            global::System.GC.KeepAlive(this);
        }
        private void Delete()
        {
            DeleteImpl();
        }
        private unsafe void DeleteImpl()
        {
            WaveFieldLib.RMatrix* rmatrix = _rmatrix;
            if (rmatrix != null) {
                // Unlike the other wrappers, this runs the native destructor je before freeing the
                // memory. The field is cleared even when it was already null.
                global::Module1.je(rmatrix);
                global::Module1.delete(rmatrix, 16);
            }
            _rmatrix = null;
        }
        
        /// <summary>
        /// x 軸周りの角度を指定して回転行列を生成します。
        /// </summary>
        /// <param name="tx">x 軸周りの角度</param>
        public static global::Wfl.RMatrix CRotationX(double tx)
        {
            // The C variants use the opposite sign of the angle: CRotationX(t) equals
            // RotationX(-t).
            return RotationX(-tx);
        }
        /// <summary>
        /// y 軸周りの角度を指定して回転行列を生成します。
        /// </summary>
        /// <param name="ty">y 軸周りの角度</param>
        public static global::Wfl.RMatrix CRotationY(double ty)
        {
            return RotationY(-ty);
        }
        /// <summary>
        /// z 軸周りの角度を指定して回転行列を生成します。
        /// </summary>
        /// <param name="tz">z 軸周りの角度</param>
        public static global::Wfl.RMatrix CRotationZ(double tz)
        {
            return RotationZ(-tz);
        }
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="WaveFieldLib.RMatrix"/> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DeleteImpl();
            }
            else
            {
                DeleteImpl();
            }
        }

        /// <summary>
        /// Releases resources before the process is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
