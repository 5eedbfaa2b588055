/*
 * Wraps either a callback or a URL as a command; each factory calls one private constructor, so
 * exactly one property is set and the other stays null.
 */
using System;

namespace Fentevan.Web.Commands
{
    public sealed class Command
    {
        public Action Callback { get; private set; }

        public Url Url { get; private set; }

        private Command(Action callback)
        {
            Callback = callback;
        }

        private Command(Url url)
        {
            Url = url;
        }

        public static Command Create(Action callback) =>
            new Command(callback);

        public static Command Create(Url url) =>
            new Command(url);
    }
}
