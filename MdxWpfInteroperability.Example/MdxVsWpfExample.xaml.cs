/*
 * Shows the same animated grid of cones rendered either by WPF or by Managed DirectX, depending on
 * the RenderType given to the constructor. Once the chosen content control has loaded, two
 * background threads share one SceneData: one adds a degree of rotation to every cone about every
 * 10 ms, the other renders about every 100 ms. Every read or write of the scene happens inside
 * lock(_scene); the cone slider also rebuilds the grid under that lock. Unloading the window stops
 * both threads and waits for them to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Threading;

namespace MdxWpfInteroperability.Example
{
    /// <summary>
    /// Interaction logic for MdxVsWpfExample.xaml
    /// </summary>
    public partial class MdxVsWpfExample : Window
    {
        public MdxVsWpfExample(RenderType sceneRenderType)
        {
            _scene = new SceneData();
            _renderType = sceneRenderType;
            // InitScene runs after InitializeComponent because it reads conesSlider and writes
            // txtConesQuantity.
            InitializeComponent();
            this.InitWindow();
            this.InitScene();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            this.StopThreads();
        }

        private void InitWindow()
        {
            if (_renderType == RenderType.WPF)
            {
                _viewport3d = new System.Windows.Controls.Viewport3D();
                // The threads start only after the viewport has loaded, so the first render has a
                // live control to draw into.
                _viewport3d.Loaded += (s, e) => { StartThreads(); };
                content3d.Content = _viewport3d;
                txtHeader.Text = "WPF Scene";
            }
            else
            {
                _mdxHost = new D3dHost();
                _mdxHost.Loaded += (s, e) => { StartThreads(); };
                content3d.Content = _mdxHost;
                txtHeader.Text = "MDX Scene";
            }
        }

        private void StartThreads()
        {
            _continueUpdateThread = true;
            // The update loop adds one rotation step per pass, about 100 degrees per second in
            // total, split at random between X and Z.
            _updateThread = new Thread(
               () =>
               {
                   while (_continueUpdateThread)
                   {
                       UpdateScene();
                       Thread.Sleep(10);
                   }
               });
            _updateThread.Start();

            _continueRenderThread = true;
            // The render loop draws about ten times a second, so several update passes fall
            // between two frames.
            _renderThread = new Thread(
               () =>
               {
                   while (_continueRenderThread)
                   {
                       RenderScene();
                       Thread.Sleep(100);
                   }
               });
            _renderThread.Start();
        }

        private void StopThreads()
        {
            // Each flag is cleared before Join waits for the current pass to end; the null checks
            // let a later call do nothing.
            if (_updateThread != null)
            {
                _continueUpdateThread = false;
                _updateThread.Join();
                _updateThread = null;
            }
            if (_renderThread != null)
            {
                _continueRenderThread = false;
                _renderThread.Join();
                _renderThread = null;
            }
        }

        private void InitScene()
        {
            // Holding the lock while rebuilding keeps both threads from seeing a half-filled cone
            // list.
            lock (_scene)
            {
                _scene.Cones.Clear();
                #region Build rows x cols cones

                // define some materials
                var materials = new System.Windows.Media.Color[]
                { 
                    System.Windows.Media.Colors.Red, System.Windows.Media.Colors.Green, System.Windows.Media.Colors.Blue,
                    System.Windows.Media.Colors.Purple, System.Windows.Media.Colors.Orange, System.Windows.Media.Colors.DarkCyan
                };

                var rows = (int)conesSlider.Value;  // we have r x c cones
                var cols = (int)conesSlider.Value;  // we have r x c cones
                var spaceWidth = 400; // distance between the centers of two cones
                var height = 300d;
                var baseRadius = 150d;
                // The camera is placed so the grid's half-width fits inside a 45-degree view: with
                // 3 rows the half-width is 400 * 4 / 2 = 800, and 800 / tan(pi/8) puts the camera
                // at Z of about 1931.
                var cameraZ = Math.Cos(Math.PI / 8) / Math.Sin(Math.PI / 8) * (spaceWidth * (rows + 1.0) / 2);
                _scene.CameraPosition = new Point3D(0, 0, cameraZ);
                // The far plane reaches one grid spacing past the origin, about 2331 in the 3-row
                // case.
                _scene.FarPlaneDistance = cameraZ + spaceWidth;
                var k = 0;
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < cols; c++, k++)
                    {
                        // Offsets centre the grid on the origin: 3 columns land at x = -400, 0 and
                        // 400.
                        var x = ((cols - 1) / -2.0 + c) * spaceWidth;

                        var y = ((rows - 1) / -2.0 + r) * spaceWidth;

                        // Colours cycle through the six materials in row-major order, so the
                        // seventh cone is red again.
                        _scene.Cones.Add(new ConeData() {
                            Height = height,
                            BaseRadius = baseRadius,
                            CenterPosition = new Point3D(x, y, 0),
                            MaterialColor = materials[k % materials.Length]
                        });
                    }

                #endregion

                txtConesQuantity.Text = _scene.Cones.Count.ToString();
            }
        }

        private void conesSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!this.IsLoaded)
                return;
            // Only a change in the whole-number part rebuilds the scene, so dragging from 3.2 to
            // 3.8 leaves it alone.
            if ((int)e.NewValue != (int)e.OldValue)
                this.InitScene();
        }

        private void UpdateScene()
        {
            // A fresh Random is made on each pass, seeded from the current millisecond.
            var random = new Random(System.DateTime.Now.Millisecond);
            lock (_scene)
            {
                foreach (var cone in this._scene.Cones)
                {
                    // Each cone gets a coin flip every pass and turns by one degree about Z or
                    // about X.
                    var rotationAroundZ = random.Next(2) == 1;
                    if (rotationAroundZ)
                        cone.RotationZ += 1;
                    else
                        cone.RotationX += 1;
                }
            }
        }

        private void RenderScene()
        {
            if (_renderType == RenderType.WPF)
            {
                // A Viewport3D can only be touched on its UI thread, so the WPF render is queued
                // through the dispatcher, and the lock is taken there when the delegate runs
                // rather than on the render thread.
                this.Dispatcher.BeginInvoke(
                    (ThreadStart)(() =>
                    {
                        lock (_scene)
                        {
                            WpfSceneRenderer.WpfRenderScene(_scene, _viewport3d);
                        }
                    }));
            }
            else
            {
                // The MDX path draws directly on the render thread and holds the lock for the
                // whole frame.
                lock (_scene)
                {
                    MdxSceneRenderer.MdxRenderScene(_scene, _mdxHost);
                }
            }
        }
        #region Private data members

        private SceneData _scene;

        private RenderType _renderType;

        private Thread _updateThread;

        private Thread _renderThread;

        private bool _continueUpdateThread;

        private bool _continueRenderThread;

        private D3dHost _mdxHost;

        private System.Windows.Controls.Viewport3D _viewport3d;

        #endregion
    }

    public class SceneData
    {
        public SceneData()
        {
            // InitScene replaces these defaults with values computed from the grid size.
            this.CameraPosition = new System.Windows.Media.Media3D.Point3D(0, 0, 1000);
            this.FarPlaneDistance = 10000;
        }

        public System.Windows.Media.Media3D.Point3D CameraPosition { get; set; }

        public double FarPlaneDistance { get; set; }

        /// <summary>
        /// The list is created on first access, so Cones never returns null.
        /// </summary>
        public List<ConeData> Cones { get { return _cones ?? (_cones = new List<ConeData>()); } }
        private List<ConeData> _cones;
    }
}
