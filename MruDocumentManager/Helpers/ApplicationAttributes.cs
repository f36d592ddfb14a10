using System;
using System.Linq;
using System.Reflection;

namespace MruDocumentManager.Helpers
{
    public static class ApplicationAttributes
    {
        static Assembly assembly = null;
        static ApplicationAttributes()
        {
            // Must be assigned before the calls below, because both helper methods read this field
            // and return null while it is null.
            assembly = Assembly.GetEntryAssembly();
            title = GetAttributeValue("Title");
            companyName = GetAttributeValue("Company");
            copyright = GetAttributeValue("Copyright");
            productName = GetAttributeValue("Product");
            version = GetAssemblyVersion();
        }

        static readonly string title;
        static readonly string companyName;
        static readonly string copyright;
        static readonly string productName;
        static string version;

        public static string Title
        {
            get { return title; }
        }

        public static string CompanyName
        {
            get { return companyName; }
        }

        public static string Copyright
        {
            get { return copyright; }
        }

        public static string ProductName
        {
            get { return productName; }
        }

        public static string Version
        {
            get { return version; }
        }

        /// <summary>
        /// Returns the value of the first matching attribute as a string, or null when there is no
        /// assembly or no attribute has the named property.
        /// </summary>
        static string GetAttributeValue(string propertyName)
        {
            if (assembly != null)
            {
                // Matches any attribute that has a property with the given name, such as the
                // Title of AssemblyTitleAttribute. The first match wins.
                var attribute = assembly.GetCustomAttributes(false)
                  .Where(x => x.GetType().GetProperty(propertyName) != null)
                  .Select(x => x.GetType().GetProperty(propertyName).GetValue(x, null))
                  .ToList();
                if (attribute.Count > 0)
                    return attribute[0].ToString();
            }
            return null;
        }

        /// <summary>
        /// Reads the version from the assembly's name rather than from an attribute, so it needs no
        /// version attribute to be present.
        /// </summary>
        static string GetAssemblyVersion()
        {
            if (assembly != null)
                return assembly.GetName().Version.ToString();
            return null;
        }
    }
}
