using System;

namespace SimpleShareWPF.TemplateWindowModel
{
    [Serializable]
    public class WindowTemplate
    {
        private string templateName;
        /// <summary>
        /// Without a name, falls back to "Width x Height", for example "800 x 600". Null sizes give
        /// " x ".
        /// </summary>
        public string TemplateName
        {
            get
            {
                if (String.IsNullOrEmpty(templateName))
                {
                    return String.Format("{0} x {1}", Width, Height);
                }
                else
                {
                    return templateName;
                }
            }
            set
            {
                this.templateName = value;
            }
        }

        public double? Height;
        public double? Width;
        public PositionEnum Position;
        public string Shortcut;

        public WindowTemplate()
        {
        }

        public WindowTemplate(double Width, double Height)
        {
            TemplateName = String.Format("{0} x {1}", Width, Height);
            this.Width = Width;
            this.Height = Height;
        }

        public override string ToString()
        {
            return TemplateName;
        }

        /// <summary>
        /// Only an exact WindowTemplate matches. Size and position are compared; the name is
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj.GetType() == typeof(WindowTemplate))
                return obj != null && (this.Width == ((WindowTemplate)obj).Width
                && this.Height == ((WindowTemplate)obj).Height
                && this.Position == ((WindowTemplate)obj).Position);
            return false;
        }
    }
}
