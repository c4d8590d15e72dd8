/*
 * Holds one native rectangle built through Module1.zu in a requested block, either from four edges
 * or with no arguments. Construction gives the block back if zu throws. Dispose gives it back
 * directly with no other native call first, then nulls the pointer.
 */
using System;

namespace Wfl
{
    /// <summary>
    /// Owns a 16-byte native rectangle; the public left, top, right and bottom fields are separate
    /// managed copies of the values it was constructed with.
    /// </summary>
    public unsafe class WFL_RECT : IDisposable
    {
        public WFL_RECT(int _left, int _top, int _right, int _bottom)
        {
            global::WaveFieldLib.WFL_RECT* memory = ((global::WaveFieldLib.WFL_RECT*)global::Module1.@new(16));
            // completed turns true only after zu returns, so a throwing zu leaves the finally to
            // give back the 16-byte block.
            bool completed = false;
            global::WaveFieldLib.WFL_RECT* rect;
            try
            {
                if (memory != null)
                {
                    rect = global::Module1.zu(memory, _left, _top, _right, _bottom);
                    completed = true;
                }
                else
                {
                    rect = null;
                    completed = true;
                }
            }
            finally
            {
                if (!completed)
                {
                    global::Module1.delete(memory, 16);
                }
            }
            this._wflrect = rect;
            // The copies are taken only once zu has returned. No ordering between left and right,
            // or top and bottom, is checked here.
            this.left = _left;
            this.top = _top;
            this.right = _right;
            this.bottom = _bottom;
            global::System.GC.KeepAlive(this);
        }

        public WFL_RECT()
        {
            global::WaveFieldLib.WFL_RECT* memory = ((global::WaveFieldLib.WFL_RECT*)global::Module1.@new(16));
            bool completed = false;
            global::WaveFieldLib.WFL_RECT* rect;
            try
            {
                if (memory != null)
                {
                    // This form leaves left, top, right and bottom at 0, whatever zu stores in the
                    // native rectangle.
                    rect = global::Module1.zu(memory);
                    completed = true;
                }
                else
                {
                    rect = null;
                    completed = true;
                }
            }
            finally
            {
                if (!completed)
                {
                    global::Module1.delete(memory, 16);
                }
            }
            this._wflrect = rect;
            global::System.GC.KeepAlive(this);
        }

        private void Delete()
        {
            this.DeleteImpl();
        }

        private unsafe void DeleteImpl()
        {
            // Unlike the other wrappers, there is no null test and no destructor call before the
            // block is given back.
            global::Module1.delete((void*)this._wflrect, 16);
            this._wflrect = null;
        }

        internal global::WaveFieldLib.WFL_RECT* _wflrect = null;
        public int left;
        public int top;
        public int right;
        public int bottom;
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches reach DeleteImpl, so finalizing and disposing release alike.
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
