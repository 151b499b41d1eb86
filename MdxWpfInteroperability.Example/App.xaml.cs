/*
 * Builds a WPF 3D scene from a SceneData into a Viewport3D, discarding the viewport's children and
 * rebuilding them on every call. WpfRenderScene sets up the camera and one white directional
 * light, then hands each cone to WpfRenderCone. WpfRenderCone builds a MeshGeometry3D of a side
 * surface and a base disc, then places it with a rotation about X, a rotation about Z and a
 * translation. The viewport is a WPF DispatcherObject, so calls have to run on its owning thread;
 * MdxVsWpfExample queues them through its dispatcher while holding a lock on the scene.
 */
using System;
using System.Windows;

namespace MdxWpfInteroperability.Example
{
    /// <summary>Interaction logic for App.xaml</summary>
    public partial class App : Application
    {
    }

    public static class WpfSceneRenderer
    {
        public static void WpfRenderScene(SceneData scene, System.Windows.Controls.Viewport3D viewport3d)
        {
            // A null scene or viewport leaves the viewport exactly as it was, without an error.
            if (scene == null || viewport3d == null)
                return;

            // Clearing first makes each call a replacement rather than an addition; without it
            // every frame would stack another light and another copy of every cone.
            viewport3d.Children.Clear();

            // The camera keeps PerspectiveCamera's default look direction along -Z and its default
            // 45-degree field of view, so from a position on +Z it looks back toward the cone grid
            // around the origin.
            viewport3d.Camera = new System.Windows.Media.Media3D.PerspectiveCamera() {
                Position = scene.CameraPosition,
                UpDirection = new System.Windows.Media.Media3D.Vector3D(0, 1, 0),
                FarPlaneDistance = scene.FarPlaneDistance
            };

            var lightDirection = new System.Windows.Media.Media3D.Vector3D(-1, -1, -1);
            // DirectionalLight takes a direction, so (-1,-1,-1) becomes a unit vector of about
            // (-0.577,-0.577,-0.577).
            lightDirection.Normalize();
            var light = new System.Windows.Media.Media3D.ModelVisual3D() {
                Content = new System.Windows.Media.Media3D.DirectionalLight(System.Windows.Media.Colors.White, lightDirection)
            };
            viewport3d.Children.Add(light);

            foreach (var cone in scene.Cones)
                WpfRenderCone(cone, viewport3d);
        }

        private static void WpfRenderCone(ConeData cone, System.Windows.Controls.Viewport3D viewport3d)
        {
            var coneMaterial = new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(cone.MaterialColor));

            #region Create cone geometry

            // The slice count follows the radius with a floor of 10: a 150 radius gives 150 slices
            // and a radius of 4 gives 10.
            var divisions = (int)cone.BaseRadius; // quantity of measures over the interval (0, 2pi)
            if (divisions < 10)
                divisions = 10;
            var coneGeometry = new System.Windows.Media.Media3D.MeshGeometry3D() {
                Positions = new System.Windows.Media.Media3D.Point3DCollection(),
                Normals = new System.Windows.Media.Media3D.Vector3DCollection(),
                TriangleIndices = new System.Windows.Media.Int32Collection()
            };

            var angle = 2 * Math.PI / divisions; // elementary angle

            // generate top point of the cone
            coneGeometry.Positions.Add(new System.Windows.Media.Media3D.Point3D(0, cone.Height / 2, 0));
            coneGeometry.Normals.Add(new System.Windows.Media.Media3D.Vector3D(0, 1, 0));

            // generate center point of the base
            coneGeometry.Positions.Add(new System.Windows.Media.Media3D.Point3D(0, -cone.Height / 2, 0));
            coneGeometry.Normals.Add(new System.Windows.Media.Media3D.Vector3D(0, -1, 0));

            // k is the shared vertical component of every side normal before normalizing; for
            // height 300 and radius 150 it is sin(pi - 2*atan(2)) * sqrt(112500), about 268.3.
            var k = Math.Sin(Math.PI - Math.Atan(cone.Height / cone.BaseRadius) * 2)
                        * Math.Sqrt(cone.Height * cone.Height + cone.BaseRadius * cone.BaseRadius);
            // generate the circle of the base
            for (int part = 0; part <= divisions; part++)
            {
                // The loop runs divisions + 1 times, so the last rim point at theta = 2*pi lands
                // on the first one and closes the ring.
                var theta = part * angle;
                var x = cone.BaseRadius * Math.Cos(theta);
                var y = cone.BaseRadius * Math.Sin(theta);

                // Each rim point is stored twice, here with a side normal and next with a
                // straight-down normal, so the side and the base shade separately and meet at a
                // hard edge.
                coneGeometry.Positions.Add(new System.Windows.Media.Media3D.Point3D(x, -cone.Height / 2, y));
                var normalVector = new System.Windows.Media.Media3D.Vector3D(x, k, y);
                normalVector.Normalize();
                coneGeometry.Normals.Add(normalVector);

                coneGeometry.Positions.Add(new System.Windows.Media.Media3D.Point3D(x, -cone.Height / 2, y));
                coneGeometry.Normals.Add(new System.Windows.Media.Media3D.Vector3D(0, -1, 0));

                // Part 0 only places the first rim pair; from part 1 on, the apex (0) joins the side
                // vertices of this part and the previous one, and the base centre (1) their base
                // vertices.
                if (part > 0)  //build two triangles
                {
                    // The side triangle lists its rim vertices as current then previous, while the
                    // base triangle lists them as previous then current, so the two surfaces wind
                    // in opposite directions.
                    coneGeometry.TriangleIndices.Add(0);
                    // Part p stores its pair at indices 2p+2 and 2p+3, after the apex and the base
                    // centre, so (part + 1) * 2 is this part's side vertex and part * 2 the previous
                    // part's.
                    coneGeometry.TriangleIndices.Add((part + 1) * 2);
                    coneGeometry.TriangleIndices.Add(part * 2);
                    coneGeometry.TriangleIndices.Add(1);
                    coneGeometry.TriangleIndices.Add(part * 2 + 1);
                    coneGeometry.TriangleIndices.Add((part + 1) * 2 + 1);
                }
            }

            // The cone mesh is built around its own centre, with the apex at +height/2 and the
            // base at -height/2, so the rotations below turn it about its middle.
            var coneModel = new System.Windows.Media.Media3D.GeometryModel3D(coneGeometry, coneMaterial);

            #endregion

            // The Transform3DGroup applies its children in order, with angles in degrees: first X,
            // then Z, then the move to CenterPosition.
            var transformGroup = new System.Windows.Media.Media3D.Transform3DGroup();
            transformGroup.Children.Add(new System.Windows.Media.Media3D.RotateTransform3D(
                new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), cone.RotationX)));
            transformGroup.Children.Add(new System.Windows.Media.Media3D.RotateTransform3D(
                new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), cone.RotationZ)));
            transformGroup.Children.Add(new System.Windows.Media.Media3D.TranslateTransform3D(cone.CenterPosition.X, cone.CenterPosition.Y, cone.CenterPosition.Z));

            var coneVisual3d = new System.Windows.Media.Media3D.ModelVisual3D() {
                Content = coneModel,
                Transform = transformGroup
            };

            viewport3d.Children.Add(coneVisual3d);
        }
    }
}
