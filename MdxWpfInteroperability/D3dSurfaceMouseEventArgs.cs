/*
 * Routed-event arguments that pair a general WPF mouse event, which carries no button details,
 * with a D3d surface point; handlers must assign both properties.
 */
using System.Windows;
using System.Windows.Input;
namespace MdxWpfInteroperability
{
    public class D3dSurfaceMouseEventArgs : RoutedEventArgs
    {
        public D3dSurfaceMouseEventArgs() { }

        public D3dSurfaceMouseEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public D3dSurfaceMouseEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }

        /// <summary>
        /// Stays null when the no-argument constructor is used.
        /// </summary>
        public MouseEventArgs MouseEventArgs
        {
            get;
            set;
        }

        /// <summary>
        /// An unassigned value reads as (0,0), which looks the same as a real origin hit.
        /// </summary>
        public Point D3dSurfaceMousePosition
        {
            get;
            set;
        }
        
    }
}
