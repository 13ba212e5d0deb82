using System.Collections;
using System.Collections.Generic;

namespace SimpleShareWPF.TemplateWindowModel
{
    public class WindowTemplateComparer : IEqualityComparer<WindowTemplate>
    {
        /// <summary>
        /// Matches on size and position only. Null arguments never match, even when both are null.
        /// </summary>
        public bool Equals(WindowTemplate x, WindowTemplate y)
        {
            return (x != null && y != null && x.Width == y.Width
                && x.Height == y.Height
                && x.Position == y.Position);
        }

        public int GetHashCode(WindowTemplate obj)
        {
            return (obj != null) ? obj.TemplateName.GetHashCode() : 0;
        }
    }
}
