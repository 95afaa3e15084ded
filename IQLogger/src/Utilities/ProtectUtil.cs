using System;
using System.Security.Cryptography;
using System.Text;

namespace IQLogger.Utilities
{
    /// <summary>
    /// Windows DPAPI for the current user: a protected text can only be read back by the same
    /// Windows user that protected it.
    /// </summary>
    public static class ProtectUtil
    {
        public static string Protect(string text)
        {
            var bytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(bytes);
        }

        public static string Unprotect(string protectedText)
        {
            var bytes = ProtectedData.Unprotect(Convert.FromBase64String(protectedText), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
