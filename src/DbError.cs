/*
 * Holds a single static error message shared by the whole process. Clear sets it to null, and
 * Error reads or replaces it.
 */
using System.Reflection;

namespace MireVo
{
    [DefaultMember("Error")]
    internal class DbError
    {
        internal static string error;

        internal static void Clear()
        {
            Error = null;
        }

        internal static string Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
            }
        }
    }
}
