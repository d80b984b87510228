// Stand-in for the Windows API Code Pack shell (Microsoft.WindowsAPICodePack.Shell), which needs the
// Windows shell: a file's company and description are read from its version resource with
// System.Diagnostics.FileVersionInfo.
using System;
using System.Diagnostics;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// A file and its shell properties.
    /// </summary>
    public class ShellObject : IDisposable
    {
        private ShellObject(string path)
        {
            Properties = new ShellProperties(FileVersionInfo.GetVersionInfo(path));
        }

        public ShellProperties Properties { get; }

        public static ShellObject FromParsingName(string parsingName)
        {
            return new ShellObject(parsingName);
        }

        /// <summary>
        /// Nothing is held open: the version resource is read when the object is made.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The property groups of a shell object.
    /// </summary>
    public class ShellProperties
    {
        internal ShellProperties(FileVersionInfo info)
        {
            System = new SystemProperties(info);
        }

        public SystemProperties System { get; }
    }

    /// <summary>
    /// The system properties read from the version resource.
    /// </summary>
    public class SystemProperties
    {
        internal SystemProperties(FileVersionInfo info)
        {
            Company = new ShellProperty<string>(info.CompanyName);
            FileDescription = new ShellProperty<string>(info.FileDescription);
        }

        public ShellProperty<string> Company { get; }
        public ShellProperty<string> FileDescription { get; }
    }

    /// <summary>
    /// One property value.
    /// </summary>
    public class ShellProperty<T>
    {
        internal ShellProperty(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
