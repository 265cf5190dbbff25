// Stands in for SharePoint 2007: Microsoft.SharePoint.Utilities.SPUtility (date helper).
using System;
using System.Globalization;

namespace Microsoft.SharePoint.Utilities
{
    public static partial class SPUtility
    {
        public static string CreateISO8601DateTimeFromSystemDateTime(DateTime dtValue) => dtValue.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
    }
}
