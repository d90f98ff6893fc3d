/*
 * Event payload carrying a GUID and an untyped DATA object.
 */
using System;

namespace Zenrolor.EventService
{
    public class RuntimeEventArgs : EventArgs
    {        
        public string GUID { get; set; }

        public object DATA { get; set; }
    }
}
