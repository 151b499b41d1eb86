/*
 * Routed-event arguments that pair a WPF mouse-button event with a separate D3d surface position;
 * every constructor leaves both properties unset.
 */
using System.Windows;
using System.Windows.Input;
namespace MdxWpfInteroperability
{
    public class D3dSurfaceMouseButtonEventArgs : RoutedEventArgs
    {
        public D3dSurfaceMouseButtonEventArgs() { }

        public D3dSurfaceMouseButtonEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public D3dSurfaceMouseButtonEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }

        /// <summary>
        /// Holds the whole WPF event, so handlers can still read button details from it.
        /// </summary>
        public MouseButtonEventArgs MouseButtonEventArgs
        {
            get;
            set;
        }

        /// <summary>
        /// Point is a struct, so this reads (0,0) until assigned.
        /// </summary>
        public Point D3dSurfaceMousePosition
        {
            get;
            set;
        }
        
    }
}
