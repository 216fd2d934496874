/*
 * An internal class whose only member is an empty constructor.
 */
using System.Runtime.CompilerServices;

internal class ILLicenseModule
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ILLicenseModule()
    {
    }
}
