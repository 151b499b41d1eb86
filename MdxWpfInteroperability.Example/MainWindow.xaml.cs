/*
 * Main menu window: each of its three click handlers opens an example window modally with
 * ShowDialog, two of them the same MdxVsWpfExample that differs only in the RenderType passed in.
 */
using System.Windows;
using System.Windows.Controls;

namespace MdxWpfInteroperability.Example
{
    /// <summary>
    /// Selects which renderer MdxVsWpfExample drives: MDX hosts a D3dHost, WPF a Viewport3D.
    /// </summary>
    public enum RenderType
    {
        MDX = 0,
        WPF = 1
    }

    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void btnMdxScene_Click(object sender, RoutedEventArgs e)
        {
            var mdxVsWpfExampleWindow = new MdxVsWpfExample(RenderType.MDX);
            mdxVsWpfExampleWindow.ShowDialog();
        }

        private void btnWpfScene_Click(object sender, RoutedEventArgs e)
        {
            var mdxVsWpfExampleWindow = new MdxVsWpfExample(RenderType.WPF);
            mdxVsWpfExampleWindow.ShowDialog();
        }

        private void mdxInteroperability_Click(object sender, RoutedEventArgs e)
        {
            var interoperabilityWindow = new InteroperabilityExample();
            interoperabilityWindow.ShowDialog();
        }
    }
}
