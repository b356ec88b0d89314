using UnityEngine;

/// <summary>
/// Macros specific to the QCAR framework.
/// </summary>
internal struct QCARMacros
{
    /// <summary>
    /// Native library name used for platform calls in the QCAR wrapper.
    /// </summary>
    public const string PLATFORM_DLL = "QCARWrapper";
}
