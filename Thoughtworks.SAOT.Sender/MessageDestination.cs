/*
 * Flags enum, so destinations combine, e.g. Database | Email = 6.
 */
using System;

namespace Thoughtworks.SAOT.Sender
{
    [Flags]
    public enum MessageDestination
    {
        Default = 0,
        WCF = 1,
        Database = 2,
        Email = 4
    }
}
