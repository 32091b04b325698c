using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("pcNaviOne")]
[assembly: AssemblyDescription("导航助手")]
[assembly: AssemblyProduct("pcNaviOne")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.1.16")]
[assembly: AssemblyFileVersion("1.0.1.16")]
