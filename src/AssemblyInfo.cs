using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("PersistentMon")]
[assembly: AssemblyDescription("Monitoraggio e ripristino delle connessioni remote")]
[assembly: AssemblyProduct("PersistentMon")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: ComVisible(false)]
