/*
 * Severity levels for log records, numbered from one, so zero matches none of them.
 */
using System;

namespace Sytemex.Converter.UI.Utils
{
    public enum TypeLogRecord
    {
        Error=1,
        Warning=2,
        Info=3
    }


}
