/*
 * Routed-event arguments that carry the exception behind a D3d device failure.
 */
using System;
using System.Windows;
namespace MdxWpfInteroperability
{
    public class D3dDeviceFailureEventArgs : RoutedEventArgs
    {
        public D3dDeviceFailureEventArgs() { }

        public D3dDeviceFailureEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public D3dDeviceFailureEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }

        /// <summary>
        /// Stays null until a caller assigns it, because no constructor sets it.
        /// </summary>
        public Exception FailureException
        {
            get;
            set;
        }
        
    }
}
