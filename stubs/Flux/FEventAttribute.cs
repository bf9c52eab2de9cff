// Stand-in for the Flux cutscene editor's event attribute (Flux namespace). It is not the Flux library.
using System;

namespace Flux
{
    /// <summary>Names the editor menu entry of an event class; kept for reading only.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class FEventAttribute : Attribute
    {
        public string menu;

        public FEventAttribute(string menu)
        {
            this.menu = menu;
        }
    }
}
