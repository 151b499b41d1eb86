/*
 * Demonstrates drawing with a Direct3D device hosted inside a WPF window. The constructor gives
 * the D3dHost a fixed 2000 x 1500 drawing surface and sizes the control to that surface times the
 * zoom slider value. When the window loads, RenderScene draws three filled circles and a caption
 * once, in screen coordinates, then asks the host to invalidate its region. The mouse handlers
 * report positions in surface coordinates as supplied by the host's events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace MdxWpfInteroperability.Example
{
    /// <summary>
    /// Interaction logic for InteroperabilityExample.xaml
    /// </summary>
    public partial class InteroperabilityExample : Window
    {
        private double surfaceWidth = 2000;
        private double surfaceHeight = 1500;

        public InteroperabilityExample()
        {
            InitializeComponent();
            this.mdxHost.D3dSurfaceWidth = this.surfaceWidth;
            this.mdxHost.D3dSurfaceHeight = this.surfaceHeight;
            // With a slider value of 0.5 the control starts at 1000 x 750 while the drawing
            // surface stays at 2000 x 1500.
            this.mdxHost.Width = this.surfaceWidth * this.zoomSlider.Value;
            this.mdxHost.Height = this.surfaceHeight * this.zoomSlider.Value;
        }

        private void RenderScene()
        {
            float x = 200;
            float y = 300;
            float r = 50;
            this.mdxHost.D3dDevice.Clear(Microsoft.DirectX.Direct3D.ClearFlags.Target, ColorToInt(Colors.DarkGray), 1.0f, 0);
            // The circles are drawn largest first, so each later one covers the middle of the one
            // before: a red ring 3 units wide, a dark red disc and a small salmon dot.
            Render2dCircle(x, y, r, Colors.Red, this.mdxHost.D3dDevice);
            Render2dCircle(x, y, r - 3, Colors.DarkRed, this.mdxHost.D3dDevice);
            Render2dCircle(x, y, 5, Colors.Salmon, this.mdxHost.D3dDevice);
            // The caption starts at the circle's left edge, 10 units below it, which is (150, 360)
            // for the values above.
            Render2dText(String.Format("Circle center: ({0},{1})", x, y), (int)(x - r), (int)(y + r + 10), 36, Colors.White, this.mdxHost.D3dDevice);
            this.mdxHost.InvalidateD3dRegion();
        }

        public void Render2dCircle(float centerX, float centerY, float radius, Color color, Microsoft.DirectX.Direct3D.Device device)
        {
            var col = ColorToInt(color);
            // The segment count follows the radius with a floor of 10, so r = 50 gives 50 fan
            // triangles and 52 vertices.
            var divisions = (int)radius;
            if (divisions < 10)
                divisions = 10;
            var vertices = new Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[divisions + 2];

            // Transformed vertices are already in screen coordinates with rhw 1, so the device
            // applies no view or projection to them.
            vertices[0].Position = new Microsoft.DirectX.Vector4(centerX, centerY, 0, 1);
            vertices[0].Color = col;

            var angle = 2 * Math.PI / divisions;
            // Vertex 0 is the fan centre; parts 0 to divisions fill slots 1 to divisions + 1, and
            // the last point at 2*pi closes the circle.
            for (int part = 0; part <= divisions; part++)
            {
                var theta = part * angle;
                var x = (float)(centerX + radius * Math.Cos(theta));
                var y = (float)(centerY + radius * Math.Sin(theta));

                vertices[part + 1].Position = new Microsoft.DirectX.Vector4(x, y, 0, 1);
                vertices[part + 1].Color = col;
            }

            device.BeginScene();
            device.VertexFormat = Microsoft.DirectX.Direct3D.VertexFormats.Diffuse | Microsoft.DirectX.Direct3D.VertexFormats.Transformed;
            device.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.TriangleFan, divisions, vertices);
            device.EndScene();
        }

        public void Render2dText(string text, int x, int y, float fontSize, Color color, Microsoft.DirectX.Direct3D.Device device)
        {
            var systemFont = new System.Drawing.Font("Arial", fontSize, System.Drawing.FontStyle.Regular);
            // Both fonts are created and disposed on every call.
            var font = new Microsoft.DirectX.Direct3D.Font(device, systemFont);
            // Draw a text string.
            device.BeginScene();
            font.DrawText(null, text,
                new System.Drawing.Point(x, y), System.Drawing.Color.FromArgb(ColorToInt(color)));
            device.EndScene();
            font.Dispose();
            systemFont.Dispose();
        }

        private int ColorToInt(Color color)
        {
            // Packs the colour as 32-bit ARGB; an opaque colour sets the sign bit, so opaque red
            // becomes 0xFFFF0000, a negative int.
            return (color.A << 24 | color.R << 16 | color.G << 8 | color.B);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RenderScene();
        }

        private void zoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes that arrive before the window has loaded are ignored; the constructor has
            // already sized the host from the slider's value at that point.
            if (!this.IsLoaded)
                return;
            this.mdxHost.Width = this.surfaceWidth * this.zoomSlider.Value;
            this.mdxHost.Height = this.surfaceHeight * this.zoomSlider.Value;
        }

        private void mdxHost_D3dSurfaceMouseLeave(object sender, D3dSurfaceMouseEventArgs e)
        {
            this.surfaceMousePosition.Text = "Out of surface";
        }

        private void mdxHost_D3dSurfaceMouseMove(object sender, D3dSurfaceMouseEventArgs e)
        {
            var p = e.D3dSurfaceMousePosition;
            this.surfaceMousePosition.Text = String.Format("({0},{1})", p.X, p.Y);
        }
    }
}
