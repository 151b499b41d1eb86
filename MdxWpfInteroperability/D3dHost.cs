using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.DirectX.Direct3D;
namespace MdxWpfInteroperability
{
    public delegate void D3dSurfaceMouseEventHandler(object sender, D3dSurfaceMouseEventArgs e);

    public delegate void D3dSurfaceMouseButtonEventHandler(object sender, D3dSurfaceMouseButtonEventArgs e);

    public delegate void D3dDeviceFailureEventHandler(object sender, D3dDeviceFailureEventArgs e);

    /// <summary>
    /// Shows the back buffer of a Managed DirectX device through a D3DImage, stretched over the
    /// host; the device is created when the host is first attached to a window.
    /// </summary>
    public class D3dHost : Decorator
    {
        /// <summary>
        /// Surface side used when no size is set: square, as the cone scene projects at aspect 1.
        /// </summary>
        private const double DefaultSurfaceSize = 1024;

        public static readonly RoutedEvent D3dSurfaceMouseMoveEvent = EventManager.RegisterRoutedEvent(
            "D3dSurfaceMouseMove", RoutingStrategy.Bubble, typeof(D3dSurfaceMouseEventHandler), typeof(D3dHost));

        public static readonly RoutedEvent D3dSurfaceMouseLeaveEvent = EventManager.RegisterRoutedEvent(
            "D3dSurfaceMouseLeave", RoutingStrategy.Bubble, typeof(D3dSurfaceMouseEventHandler), typeof(D3dHost));

        public static readonly RoutedEvent D3dSurfaceMouseDownEvent = EventManager.RegisterRoutedEvent(
            "D3dSurfaceMouseDown", RoutingStrategy.Bubble, typeof(D3dSurfaceMouseButtonEventHandler), typeof(D3dHost));

        public static readonly RoutedEvent D3dSurfaceMouseUpEvent = EventManager.RegisterRoutedEvent(
            "D3dSurfaceMouseUp", RoutingStrategy.Bubble, typeof(D3dSurfaceMouseButtonEventHandler), typeof(D3dHost));

        public static readonly RoutedEvent D3dDeviceFailureEvent = EventManager.RegisterRoutedEvent(
            "D3dDeviceFailure", RoutingStrategy.Bubble, typeof(D3dDeviceFailureEventHandler), typeof(D3dHost));

        public D3dHost()
        {
            this.D3dSurfaceWidth = DefaultSurfaceSize;
            this.D3dSurfaceHeight = DefaultSurfaceSize;
            this.Child = new Image() { Source = _d3dImage, Stretch = Stretch.Fill };
            PresentationSource.AddSourceChangedHandler(this, D3dHost_SourceChanged);
        }

        public event D3dSurfaceMouseEventHandler D3dSurfaceMouseMove
        {
            add { AddHandler(D3dSurfaceMouseMoveEvent, value); }
            remove { RemoveHandler(D3dSurfaceMouseMoveEvent, value); }
        }

        public event D3dSurfaceMouseEventHandler D3dSurfaceMouseLeave
        {
            add { AddHandler(D3dSurfaceMouseLeaveEvent, value); }
            remove { RemoveHandler(D3dSurfaceMouseLeaveEvent, value); }
        }

        public event D3dSurfaceMouseButtonEventHandler D3dSurfaceMouseDown
        {
            add { AddHandler(D3dSurfaceMouseDownEvent, value); }
            remove { RemoveHandler(D3dSurfaceMouseDownEvent, value); }
        }

        public event D3dSurfaceMouseButtonEventHandler D3dSurfaceMouseUp
        {
            add { AddHandler(D3dSurfaceMouseUpEvent, value); }
            remove { RemoveHandler(D3dSurfaceMouseUpEvent, value); }
        }

        public event D3dDeviceFailureEventHandler D3dDeviceFailure
        {
            add { AddHandler(D3dDeviceFailureEvent, value); }
            remove { RemoveHandler(D3dDeviceFailureEvent, value); }
        }

        /// <summary>
        /// Surface size in pixels; it must be set before the host is attached to a window.
        /// </summary>
        public double D3dSurfaceWidth { get; set; }

        public double D3dSurfaceHeight { get; set; }

        /// <summary>
        /// Null until the host is attached to a window, and while the device can't be created.
        /// </summary>
        public Device D3dDevice
        {
            get { return _d3dDevice; }
        }

        /// <summary>
        /// Starts drawing on D3dDevice from any thread; EndDrawing must follow on the same thread.
        /// </summary>
        public void BeginDrawing()
        {
            System.Threading.Monitor.Enter(_drawingLock);
        }

        /// <summary>
        /// Ends drawing and queues InvalidateD3dRegion on the UI thread without waiting for it.
        /// </summary>
        public void EndDrawing()
        {
            System.Threading.Monitor.Exit(_drawingLock);
            this.Dispatcher.BeginInvoke(new Action(InvalidateD3dRegion));
        }

        /// <summary>
        /// Shows what was drawn on the surface; call it on the UI thread.
        /// </summary>
        public void InvalidateD3dRegion()
        {
            lock (_drawingLock)
            {
                _d3dImage.Lock();
                _d3dImage.AddDirtyRect(new Int32Rect(0, 0, _d3dImage.PixelWidth, _d3dImage.PixelHeight));
                _d3dImage.Unlock();
            }
        }

        private void D3dHost_SourceChanged(object sender, SourceChangedEventArgs e)
        {
            var hwndSource = e.NewSource as HwndSource;
            if (_d3dDevice != null || hwndSource == null)
                return;
            try
            {
                var presentParameters = new PresentParameters() {
                    Windowed = true,
                    SwapEffect = SwapEffect.Discard,
                    BackBufferWidth = (int)this.D3dSurfaceWidth,
                    BackBufferHeight = (int)this.D3dSurfaceHeight,
                    BackBufferFormat = Format.A8R8G8B8,
                    EnableAutoDepthStencil = true,
                    AutoDepthStencilFormat = DepthFormat.D16,
                    // D3DImage copies from a lockable back buffer where it can't share the surface.
                    PresentFlag = PresentFlag.LockableBackBuffer
                };
                // Multithreaded: callers may draw from a thread of their own.
                _d3dDevice = new Device(0, DeviceType.Hardware, hwndSource.Handle,
                    CreateFlags.HardwareVertexProcessing | CreateFlags.Multithreaded | CreateFlags.FpuPreserve, presentParameters);
                var backBuffer = _d3dDevice.GetBackBuffer(0, 0, BackBufferType.Mono);
                _d3dImage.Lock();
                unsafe
                {
                    _d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, (IntPtr)backBuffer.UnmanagedComPointer);
                }
                _d3dImage.Unlock();
            }
            catch (Exception ex)
            {
                RaiseEvent(new D3dDeviceFailureEventArgs(D3dDeviceFailureEvent, this) { FailureException = ex });
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            RaiseEvent(new D3dSurfaceMouseEventArgs(D3dSurfaceMouseMoveEvent, this) {
                MouseEventArgs = e, D3dSurfaceMousePosition = GetD3dSurfacePosition(e) });
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            RaiseEvent(new D3dSurfaceMouseEventArgs(D3dSurfaceMouseLeaveEvent, this) {
                MouseEventArgs = e, D3dSurfaceMousePosition = GetD3dSurfacePosition(e) });
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            RaiseEvent(new D3dSurfaceMouseButtonEventArgs(D3dSurfaceMouseDownEvent, this) {
                MouseButtonEventArgs = e, D3dSurfaceMousePosition = GetD3dSurfacePosition(e) });
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            RaiseEvent(new D3dSurfaceMouseButtonEventArgs(D3dSurfaceMouseUpEvent, this) {
                MouseButtonEventArgs = e, D3dSurfaceMousePosition = GetD3dSurfacePosition(e) });
        }

        /// <summary>
        /// The mouse position on the host, scaled from layout units to surface pixels; being taken
        /// on the host itself, it holds at any zoom or rotation.
        /// </summary>
        private Point GetD3dSurfacePosition(MouseEventArgs e)
        {
            var position = e.GetPosition(this);
            return new Point(position.X * this.D3dSurfaceWidth / this.ActualWidth,
                             position.Y * this.D3dSurfaceHeight / this.ActualHeight);
        }

        #region Private data members

        private readonly D3DImage _d3dImage = new D3DImage();

        private readonly object _drawingLock = new object();

        private Device _d3dDevice;

        #endregion
    }
}
