// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the host delivers a registration
// token or a push message through Deliver. A plain replacement; not Firebase's code.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; internal set; }
    }

    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>Stand-in only: the service hands the app its token.</summary>
        public static void Deliver(string token) =>
            TokenReceived?.Invoke(null, new TokenReceivedEventArgs { Token = token });

        /// <summary>Stand-in only: a push message with these data pairs arrives.</summary>
        public static void Deliver(IDictionary<string, string> data) =>
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs { Message = new FirebaseMessage { Data = data } });

        internal static void Clear()
        {
            TokenReceived = null;
            MessageReceived = null;
        }
    }
}
