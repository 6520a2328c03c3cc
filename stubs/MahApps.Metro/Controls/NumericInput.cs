// Stand-in for NumericInput of the MahApps.Metro package (not served): which characters a NumericUpDown accepts.
using System;

namespace MahApps.Metro.Controls
{
    [Flags]
    public enum NumericInput
    {
        /// <summary>Digits and the minus sign.</summary>
        Numbers = 1,
        /// <summary>The decimal point.</summary>
        Decimal = 2,
        All = Numbers | Decimal
    }
}
