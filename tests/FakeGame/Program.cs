using System;
using System.IO;

namespace FakeGame
{
    /// <summary>
    /// Marks that it was started by writing a file beside itself.
    /// </summary>
    class Program
    {
        static void Main()
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started"), "");
        }
    }
}
