/// <summary>
/// Keeps the assembly version as a constant so attributes can use it.
/// </summary>
internal class _AssemblyInfoConstants
{
    public const string Version = "4.10.18.0";
}
