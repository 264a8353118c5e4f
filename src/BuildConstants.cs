/*
 * Compile-time build metadata: a version string, release type, target platform, architecture and
 * distribution channel chosen from small enums, plus a fixed build timestamp.
 */
using System;

public static class BuildConstants {
    #region Declarations
    public enum ReleaseType {
        None,
        Proto
    }

    public enum Platform {
        None,
        PC,
        Linux
    }

    public enum Architecture {
        None,
        Windows_x64,
        Linux_x64
    }

    public enum Distribution {
        None,
        Itch
    }
    #endregion
    #region Fields
    public const string version = "p0.1.0.13";
    public const ReleaseType releaseType = ReleaseType.Proto;
    public const Platform platform = Platform.PC;
    public const Architecture architecture = Architecture.Windows_x64;
    public const Distribution distribution = Distribution.Itch;

    /// <summary>
    /// DateTime cannot be a const, so this is static readonly and built from a raw tick count.
    /// </summary>
    public static readonly DateTime buildDate = new DateTime(637983360112797663L);
    #endregion
}
