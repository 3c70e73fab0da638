using System;
using System.Net.Security;

namespace Telvonex.RadarTracker.Network
{
    /// <summary>Represents a device that refused the given credentials.</summary>
    [Serializable]
    public class AuthorizationException : Exception
    {
        public AuthorizationException()
        {
        }

        public AuthorizationException(string message)
            : base(message)
        {
        }

        public AuthorizationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected AuthorizationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>Represents a device that could not be reached or did not answer.</summary>
    [Serializable]
    public class ConnectionException : Exception
    {
        public ConnectionException()
        {
        }

        public ConnectionException(string message)
            : base(message)
        {
        }

        public ConnectionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ConnectionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>Represents a request the device answered with HTTP 404.</summary>
    [Serializable]
    public class NotFoundException : Exception
    {
    }

    /// <summary>Represents a device certificate that is not trusted.</summary>
    [Serializable]
    public class TrustException : Exception
    {
        public TrustException(SslPolicyErrors sslPolicyErrors)
            : base(sslPolicyErrors.ToString())
        {
        }
    }

    /// <summary>Represents an error answer of the device's account CGI.</summary>
    [Serializable]
    public class UserAccountException : Exception
    {
        public UserAccountException(string message)
            : base(message)
        {
        }
    }
}
