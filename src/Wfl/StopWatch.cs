/*
 * Wraps one native object built in a requested block through Module1.sk; the block is given back
 * if that call throws. Each public method forwards the stored pointer to its own Module1 call.
 * Dispose runs Module1.sj before giving the block back, and it nulls the pointer so repeat
 * disposal does nothing.
 */
using System;

namespace Wfl
{
    public unsafe class StopWatch : IDisposable
    {
        public StopWatch()
        {
            global::WaveFieldLib.StopWatch* memory = (global::WaveFieldLib.StopWatch*)global::Module1.@new(56);
            // completed turns true only after sk returns. If sk throws, the finally gives the
            // 56-byte block back and _stopwatch stays null.
            bool completed = false;
            global::WaveFieldLib.StopWatch* stopwatch;
            try
            {
                if (memory != null)
                {
                    stopwatch = global::Module1.sk(memory);
                    completed = true;
                }
                else
                {
                    stopwatch = null;
                    completed = true;
                }
            }
            finally
            {
                if (!completed)
                {
                    global::Module1.delete(memory, 56);
                }
            }
            // The pointer stored is the one sk returned. It is null if the block request gave
            // null.
            this._stopwatch = stopwatch;
            global::System.GC.KeepAlive(this);
        }

        private void Delete()
        {
            this.DeleteImpl();
        }

        private unsafe void DeleteImpl()
        {
            global::WaveFieldLib.StopWatch* native = this._stopwatch;
            // Because of the null test and the reset below, only the first Dispose calls sj and
            // releases the block.
            if (native != null)
            {
                global::Module1.sj(native);
                global::Module1.delete((void*)native, 56);
            }
            this._stopwatch = null;
        }
        
        internal global::WaveFieldLib.StopWatch* _stopwatch = null;
        public void Reset()
        {
            // No null check here. After Dispose, null reaches Module1.si, and the same holds for
            // the other forwarding methods.
            global::Module1.si(this._stopwatch);
            global::System.GC.KeepAlive(this);
        }

        public void Start()
        {
            global::Module1.sh(this._stopwatch);
            global::System.GC.KeepAlive(this);
        }

        public void Stop()
        {
            global::Module1.sg(this._stopwatch);
            global::System.GC.KeepAlive(this);
        }

        public double Read()
        {
            // The double from the native call is returned unchanged, with no unit conversion done
            // here.
            double result = global::Module1.se(this._stopwatch);
            global::System.GC.KeepAlive(this);
            return result;
        }

        public double LapTime()
        {
            double result = global::Module1.sd(this._stopwatch);
            global::System.GC.KeepAlive(this);
            return result;
        }

        
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Delete();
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
}
