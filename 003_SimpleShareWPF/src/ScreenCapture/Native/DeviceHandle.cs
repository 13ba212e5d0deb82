using System;

namespace ScreenCapture.Native
{
    /// <summary>
    /// A device context, icon or bitmap handle that the caller owns: Dispose gives it back to
    /// Windows with the call that fits it (DeleteDC, DestroyIcon or DeleteObject). A zero handle
    /// is left alone.
    /// </summary>
    internal sealed class DeviceHandle : IDisposable
    {
        private readonly Func<IntPtr, bool> release;

        internal DeviceHandle(IntPtr handle, Func<IntPtr, bool> release)
        {
            Handle = handle;
            this.release = release;
        }

        public IntPtr Handle { get; private set; }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                release(Handle);
                Handle = IntPtr.Zero;
            }
        }
    }
}
