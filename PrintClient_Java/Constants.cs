using System;

namespace PrintClient_Java
{
    /// <summary>
    /// Registry key and value names; nothing in this program reads them.
    /// </summary>
    static class Constants
    {
        public static System.String REG_KEY_PRINTCLIENT = "Software\\Selvilia\\PrintClient";
        public static System.String REG_VALUE_PROGRAM_DIR = "ProgramDir";
    }
}
