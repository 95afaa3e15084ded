/*
 * Exception types the hub sync code throws so callers can tell kinds of failure apart by type; in
 * HubClient a rejected login, a forbidden request and any other failed sync each get their own
 * type. FailedException carries a fixed message and AboveGroundException the caller's, while the
 * rest carry the default one.
 */
using System;

namespace IQLogger.HubIntegration
{
    public class FailedException : Exception
    {
        public FailedException()
            : base("Failed to Sync Data to IMDEXHUB-IQ")
        {
        }
    }

    public class InvalidUserNamePasswordException : Exception
    {
        public InvalidUserNamePasswordException()
        {
        }
    }

    public class AboveGroundException : Exception
    {
        public AboveGroundException(string message) : base(message)
        {
        }
    }

    public class NoDataException : Exception
    {
        public NoDataException()
        {
        }
    }

    public class UnableToParseDoubleException : Exception
    {
        public UnableToParseDoubleException()
        {
        }
    }

    public class PasswordExpiredException : Exception
    {
        public PasswordExpiredException()
        {
        }
    }

    public class UnauthorisedException : Exception
    {
        public UnauthorisedException()
        {
        }
    }
}
