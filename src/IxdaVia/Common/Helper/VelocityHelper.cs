using System;
using System.IO;
using System.Web;
using NVelocity;

namespace IxdaVia.Common.Helper
{
    /// <summary>
    /// Loads one Velocity template, inline or from a folder of the site, and merges it with the
    /// values put.
    /// </summary>
    public class VelocityHelper
    {
        private VelocityEngine _velocity;
        private VelocityContext _context;
        private string _templateDir;
        private string _template;

        /// <summary>
        /// For inline template text.
        /// </summary>
        public void Init()
        {
            _velocity = new VelocityEngine();
            _context = new VelocityContext();
        }
        /// <summary>
        /// For template files in dir, a site path such as "~/Template/".
        /// </summary>
        public void Init(string dir)
        {
            Init();
            _templateDir = HttpContext.Current.Server.MapPath(dir);
        }
        public bool TemplateToHtml(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            _template = text;
            return true;
        }
        /// <summary>
        /// False when the file named can't be read from the template folder.
        /// </summary>
        public bool TemplateToFile(string name)
        {
            try
            {
                _template = File.ReadAllText(Path.Combine(_templateDir, name));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public void Put(string key, object value)
        {
            _context.Put(key, value);
        }
        /// <summary>
        /// The loaded template merged with the values put; empty when no template is loaded.
        /// </summary>
        public string Display()
        {
            if (_template == null)
            {
                return string.Empty;
            }
            StringWriter _writer = new StringWriter();
            _velocity.Evaluate(_context, _writer, "VelocityHelper", _template);
            return _writer.ToString();
        }
    }
}
