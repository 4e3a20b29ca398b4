/*
 * Interface exposing the model type and version info of an ahead-of-time converter.
 */
using System;

namespace FullSerializer
{
    public interface fsIAotConverter
    {
        Type ModelType { get; }

        fsAotVersionInfo VersionInfo { get; }

    }
}
