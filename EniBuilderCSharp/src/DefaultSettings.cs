/*
 * Fixed defaults: the config file name and the current config version, 1.1.
 */
using System;

namespace EniBuilderCSharp
{
    public class DefaultSettings
    {
        public const string CfgFileName = "config.xml";
        public static readonly Version CfgFileVersionCurrent = new Version(1, 1);
    }
}
