using System.Reflection;

[assembly: AssemblyVersion(_AssemblyInfoConstants.Version)]
