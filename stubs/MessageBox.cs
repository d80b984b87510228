// Stand-in for WPF's System.Windows.MessageBox, which Mono lacks: the message goes to standard error.
using System;

namespace System.Windows
{
    /// <summary>
    /// Shows a message to the user.
    /// </summary>
    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
        }
    }
}
