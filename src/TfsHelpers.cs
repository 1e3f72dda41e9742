/*
 * Converts a DateTime into a date version spec accurate to the minute, for history range queries.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using System;

namespace SearchForWorkitemsChanges
{
    static class TfsHelpers
    {
        public static VersionSpec ConvertToVersionSpec(this DateTime date)
        {
            return VersionSpec.ParseSingleSpec(string.Format("D{0:yyy}-{0:MM}-{0:dd}T{0:HH}:{0:mm}", date), "");
        }

    }

}
