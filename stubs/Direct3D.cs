// Stand-in for Managed DirectX 1.1's Direct3D (Microsoft.DirectX.Direct3D.dll and
// Microsoft.DirectX.Direct3DX.dll): a device and renderer are not rebuilt here. Only the members
// the project calls; the device keeps what is set on it, and clearing and drawing draw nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware = 1 }

    [Flags]
    public enum CreateFlags { FpuPreserve = 0x02, Multithreaded = 0x04, HardwareVertexProcessing = 0x40 }

    public enum SwapEffect { Discard = 1 }

    public enum Format { A8R8G8B8 = 21 }

    public enum DepthFormat { D16 = 80 }

    [Flags]
    public enum PresentFlag { LockableBackBuffer = 0x01 }

    public enum BackBufferType { Mono = 0 }

    [Flags]
    public enum ClearFlags { Target = 0x01, ZBuffer = 0x02 }

    [Flags]
    public enum VertexFormats { Position = 0x002, Transformed = 0x004, Normal = 0x010, Diffuse = 0x040 }

    public enum PrimitiveType { TriangleFan = 6 }

    public enum LightType { Directional = 3 }

    public class PresentParameters
    {
        public bool Windowed { get; set; }
        public SwapEffect SwapEffect { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public Format BackBufferFormat { get; set; }
        public bool EnableAutoDepthStencil { get; set; }
        public DepthFormat AutoDepthStencilFormat { get; set; }
        public PresentFlag PresentFlag { get; set; }
    }

    public class Surface
    {
        /// <summary>The stand-in has no unmanaged surface behind it.</summary>
        public unsafe void* UnmanagedComPointer { get { return null; } }
    }

    public class RenderStates
    {
        public bool ZBufferEnable { get; set; }
        public bool Lighting { get; set; }
    }

    public class Transforms
    {
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Matrix World { get; set; }
    }

    public class Light
    {
        public LightType Type { get; set; }
        public System.Drawing.Color Diffuse { get; set; }
        public Vector3 Direction { get; set; }
        public bool Enabled { get; set; }
    }

    public class Lights
    {
        private readonly Dictionary<int, Light> lights = new Dictionary<int, Light>();

        public Light this[int index]
        {
            get
            {
                Light light;
                if (!lights.TryGetValue(index, out light))
                    lights[index] = light = new Light();
                return light;
            }
        }
    }

    public struct Material
    {
        public System.Drawing.Color Diffuse { get; set; }
    }

    public class CustomVertex
    {
        public struct TransformedColored
        {
            public Vector4 Position;
            public int Color;
        }

        public struct PositionNormal
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Normal;
            public Vector3 Position;
            public Vector3 Normal;
        }
    }

    public class Device
    {
        private readonly Surface backBuffer = new Surface();

        /// <summary>
        /// All arguments are ignored and nothing is created, so this constructor never fails,
        /// unlike Managed DirectX, which creates a device for the window and throws when it can't.
        /// </summary>
        public Device(int adapter, DeviceType deviceType, IntPtr renderWindowHandle, CreateFlags behaviorFlags,
            params PresentParameters[] presentationParameters)
        {
            RenderState = new RenderStates();
            Transform = new Transforms();
            Lights = new Lights();
        }

        public RenderStates RenderState { get; private set; }
        public Transforms Transform { get; private set; }
        public Lights Lights { get; private set; }
        public Material Material { get; set; }
        public VertexFormats VertexFormat { get; set; }

        /// <summary>
        /// The arguments are ignored and the same surface object is always returned.
        /// </summary>
        public Surface GetBackBuffer(int swapChain, int backBuffer, BackBufferType backBufferType)
        {
            return this.backBuffer;
        }

        public void Clear(ClearFlags flags, int color, float zdepth, int stencil) { }

        public void Clear(ClearFlags flags, System.Drawing.Color color, float zdepth, int stencil) { }

        public void BeginScene() { }

        public void EndScene() { }

        public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData) { }
    }

    public class Sprite
    {
    }

    public class Font : IDisposable
    {
        public Font(Device device, System.Drawing.Font font) { }

        public void DrawText(Sprite sprite, string text, System.Drawing.Point position, System.Drawing.Color color) { }

        /// <summary>
        /// Nothing is released here, unlike the library Font, which frees its unmanaged font.
        /// </summary>
        public void Dispose() { }
    }
}
