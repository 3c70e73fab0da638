/*
 * Holds the prefix and the string properties that a tracker attaches to every event it sends. A
 * new context can seed the component name and version from an assembly. SetProperty adds or
 * overwrites entries. CreateCopy gives a tracker its own dictionary, so changes on a copied
 * tracker do not reach the original.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Telvonex.ApplicationTracking
{
    /// <summary>
    /// Class used to store context information that should be added to all tracked events.
    /// </summary>
    internal class Context
    {
        public Context(string prefix = null, Assembly assemblyInfo = null)
        {
            Properties = new Dictionary<string, string>();
            Prefix = prefix;
            if (assemblyInfo != null)
            {
                Properties.Add("ComponentName", assemblyInfo.GetName().Name);
                Properties.Add("Version", assemblyInfo.GetName().Version.ToString());
            }
        }
        internal string Prefix { get; set; }

        internal IDictionary<string, string> Properties { get; set; }


        public void SetProperty(string name, string value)
        {
            this.Properties[name] = value;
        }

        /// <summary>
        /// Creates a copy.
        /// </summary>
        /// <returns>a copy</returns>
        public Context CreateCopy()
        {
            // No assembly is passed, so the copy starts empty and adding each pair cannot hit a
            // duplicate key.
            Context copy = new Context(Prefix);
            foreach (KeyValuePair<string, string> keyValuePair in Properties)
            {
                copy.Properties.Add(keyValuePair);
            }

            return copy;
        }
    }
}
