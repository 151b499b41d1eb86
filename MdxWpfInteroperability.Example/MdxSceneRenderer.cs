/*
 * Draws the same SceneData as the WPF renderer, but through a Managed DirectX device owned by a
 * D3dHost. MdxRenderScene places one frame between the host's BeginDrawing and EndDrawing calls
 * and sets depth buffering, lighting, the view, the projection and one directional light. Inside a
 * single BeginScene/EndScene pair, MdxRenderCone then draws each cone as two triangle fans with
 * its own material and world matrix. ConeData holds each cone's size, colour, centre and rotation
 * angles in degrees; the update thread in MdxVsWpfExample changes those angles.
 */
using System;
using Microsoft.DirectX.Direct3D;

namespace MdxWpfInteroperability.Example
{
    public static class MdxSceneRenderer
    {
        public static void MdxRenderScene(SceneData scene, D3dHost mdxHost)
        {
            if (scene == null || mdxHost == null)
                return;
            mdxHost.BeginDrawing();
            
            var device = mdxHost.D3dDevice;
            device.RenderState.ZBufferEnable = true;
            device.RenderState.Lighting = true;
            // The colour target and the depth buffer are both reset every frame, depth to 1.0,
            // which is the far end of the range.
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, System.Drawing.Color.White, 1.0f, 0);

            device.Transform.View = Microsoft.DirectX.Matrix.LookAtLH(
                    new Microsoft.DirectX.Vector3((float)scene.CameraPosition.X, (float)scene.CameraPosition.Y, (float)scene.CameraPosition.Z),
                    new Microsoft.DirectX.Vector3(0, 0, 0),
                    new Microsoft.DirectX.Vector3(0, 1, 0));
            // The projection uses a 45-degree field of view, a fixed aspect ratio of 1, a near
            // plane at 1 and the scene's far plane.
            device.Transform.Projection = Microsoft.DirectX.Matrix.PerspectiveFovLH((float)(Math.PI / 4), 1, 1, (float)scene.FarPlaneDistance);

            device.Lights[0].Type = LightType.Directional;
            device.Lights[0].Diffuse = System.Drawing.Color.White;
            device.Lights[0].Direction = Microsoft.DirectX.Vector3.Normalize(new Microsoft.DirectX.Vector3(-1, -1, -1));
            device.Lights[0].Enabled = true;

            device.BeginScene();
            foreach (var cone in scene.Cones)
                MdxRenderCone(cone, device);
            device.EndScene();

            mdxHost.EndDrawing();
        }

        private static void MdxRenderCone(ConeData cone, Device device)
        {
            var height = (float)cone.Height;
            var radius = (float)cone.BaseRadius;
            var color = System.Drawing.Color.FromArgb(ColorToInt(cone.MaterialColor));
            var material = new Microsoft.DirectX.Direct3D.Material();
            material.Diffuse = color;
            // The material is set on the device before drawing, so both fans of this cone take its
            // colour until the next cone replaces it.
            device.Material = material;

            #region Create cone geometry

            var divisions = (int)cone.BaseRadius; // quantity of measures over the interval (0, 2pi)
            if (divisions < 10)
                divisions = 10;
            // Each array holds the fan centre at index 0 and divisions + 1 rim points; a radius of
            // 150 gives 152 entries per fan.
            var sideVertices = new CustomVertex.PositionNormal[divisions + 2];
            var baseVertices = new CustomVertex.PositionNormal[divisions + 2];
            var angle = 2 * Math.PI / divisions; // elementary angle

            // generate top point of the cone
            sideVertices[0].Position = new Microsoft.DirectX.Vector3(0, height / 2, 0);
            sideVertices[0].Normal = new Microsoft.DirectX.Vector3(0, 1, 0);

            // generate center point of the base
            baseVertices[0].Position = new Microsoft.DirectX.Vector3(0, -height / 2, 0);
            baseVertices[0].Normal = new Microsoft.DirectX.Vector3(0, -1, 0);

            // k gives every side normal the same vertical component as the WPF renderer; height
            // 300 and radius 150 give about 268.3.
            float k = (float)(Math.Sin(Math.PI - Math.Atan(height / radius) * 2)
                            * Math.Sqrt(height * height + radius * radius));

            // generate cone bottom surface surround
            for (int part = 0; part <= divisions; part++)
            {
                var theta = part * angle;
                var x = (float)(radius * Math.Cos(theta));
                var y = (float)(radius * Math.Sin(theta));

                // Side rim points are stored in reverse, with part 0 at the last slot and the
                // final part at slot 1, so the side fan winds opposite to the base fan.
                sideVertices[divisions + 1 - part].Position = new Microsoft.DirectX.Vector3(x, -height / 2, y);
                var normalVector = new Microsoft.DirectX.Vector3(x, k, y);
                normalVector = Microsoft.DirectX.Vector3.Normalize(normalVector);
                sideVertices[divisions + 1 - part].Normal = normalVector;

                baseVertices[part + 1].Position = new Microsoft.DirectX.Vector3(x, -height / 2, y);
                baseVertices[part + 1].Normal = new Microsoft.DirectX.Vector3(0, -1, 0);
            }

            #endregion

            // ConeData keeps its angles in degrees while Matrix.RotationX expects radians, so 90
            // becomes about 1.571.
            var xRot = (float)(cone.RotationX / 180.0 * Math.PI);
            var zRot = (float)(cone.RotationZ / 180.0 * Math.PI);

            // With DirectX row-vector matrices this product rotates about X, then about Z, then
            // translates, which is the same order as the WPF transform group.
            device.Transform.World = Microsoft.DirectX.Matrix.RotationX(xRot)
              * Microsoft.DirectX.Matrix.RotationZ(zRot)
              * Microsoft.DirectX.Matrix.Translation(new Microsoft.DirectX.Vector3(
                    (float)cone.CenterPosition.X, (float)cone.CenterPosition.Y, (float)cone.CenterPosition.Z));

            device.VertexFormat = CustomVertex.PositionNormal.Format;
            // A fan of divisions triangles uses divisions + 2 vertices, exactly the array length.
            device.DrawUserPrimitives(PrimitiveType.TriangleFan, divisions, sideVertices);
            device.DrawUserPrimitives(PrimitiveType.TriangleFan, divisions, baseVertices);
        }

        private static int ColorToInt(System.Windows.Media.Color color)
        {
            return (color.A << 24 | color.R << 16 | color.G << 8 | color.B);
        }
    }

    public class ConeData
    {
        public double Height { get; set; }

        public double BaseRadius { get; set; }

        public System.Windows.Media.Color MaterialColor { get; set; }
        
        public System.Windows.Media.Media3D.Point3D CenterPosition { get; set; }

        public double RotationX { get; set; }

        public double RotationZ { get; set; }
    }
}
