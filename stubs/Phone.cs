// Stand-ins for the parts of the Windows Phone 7.1 runtime that the core calls; the phone's own
// assemblies take their place in the phone project.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.InteropServices
{
    /// <summary>
    /// Stand-in for the phone's ComBridge: keeps the class GUIDs whose native DLL was registered.
    /// </summary>
    public static class ComBridge
    {
        private static HashSet<Guid> registered = new HashSet<Guid>();

        public static void RegisterComDll(string dllName, Guid classId)
        {
            registered.Add(classId);
        }

        public static bool IsRegistered(Guid classId)
        {
            return registered.Contains(classId);
        }
    }
}

namespace System.Windows
{
    /// <summary>
    /// Stand-in for the phone's message box: the message goes to standard error.
    /// </summary>
    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
        }
    }
}

// Namespaces that MainViewModel.cs names in its using lines.
namespace System.Windows.Ink
{
}

namespace System.Windows.Media.Animation
{
}

namespace Microsoft.Phone.Controls
{
}
