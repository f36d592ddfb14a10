/*
 * Checks how Messenger dispatches by message name. Callbacks run in registration order, and each
 * name is bound to one callback signature, with or without a single parameter of one type. Empty
 * names and null callbacks are rejected. A failing callback comes out wrapped and stops the
 * callbacks after it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FP.Core;
using Xunit;

namespace Tests
{
    public class MessengerTests
    {
        // The messenger holds its subscribers weakly; callbacks that capture only this test stay
        // alive with it.
        private readonly List<string> calls = new List<string>();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with a fresh messenger
        /// and an empty call list.
        /// </summary>
        private readonly Messenger messenger = new Messenger();

        [Fact]
        public void NotifyReachesCallbacksInRegistrationOrder()
        {
            messenger.Register("plain", () => calls.Add("first"));
            messenger.Register("plain", () => calls.Add("second"));
            messenger.Register<string>("withParameter", p => calls.Add("one " + p));
            messenger.Register<string>("withParameter", p => calls.Add("two " + p));

            messenger.NotifyColleagues("plain");
            messenger.NotifyColleagues("withParameter", "x");
            // A name with no registrations is ignored without throwing, and adds nothing to the
            // list.
            messenger.NotifyColleagues("unregistered");

            Assert.Equal(new[] { "first", "second", "one x", "two x" }, calls);
        }

        [Fact]
        public void NotifyWithTheOtherParameterCountThrows()
        {
            messenger.Register("plain", () => calls.Add("plain"));
            messenger.Register<int>("withParameter", p => calls.Add("withParameter"));

            // A parameter count that does not match the registered signature throws before any
            // callback runs, as the empty list shows.
            Assert.Throws<TargetParameterCountException>(() => messenger.NotifyColleagues("plain", 1));
            Assert.Throws<TargetParameterCountException>(() => messenger.NotifyColleagues("withParameter"));
            Assert.Empty(calls);
        }

        [Fact]
        public void RegisteringAnotherParameterTypeThrows()
        {
            messenger.Register<int>("typed", p => calls.Add("int"));
            messenger.Register("plain", () => calls.Add("plain"));

            // The same count with another parameter type gives ArgumentException, while a
            // different parameter count gives TargetParameterCountException.
            Assert.Throws<ArgumentException>(() => messenger.Register<string>("typed", p => calls.Add("string")));
            Assert.Throws<TargetParameterCountException>(() => messenger.Register("typed", () => calls.Add("none")));
            Assert.Throws<TargetParameterCountException>(() => messenger.Register<int>("plain", p => calls.Add("int")));
        }

        [Fact]
        public void EmptyMessageNameOrMissingCallbackThrows()
        {
            Assert.Throws<ArgumentException>(() => messenger.Register("", () => calls.Add("never")));
            Assert.Throws<ArgumentNullException>(() => messenger.Register("plain", null));
            // The empty name is rejected on notify too, with or without a parameter.
            Assert.Throws<ArgumentException>(() => messenger.NotifyColleagues(""));
            Assert.Throws<ArgumentException>(() => messenger.NotifyColleagues("", 1));
        }

        [Fact]
        public void CallbackExceptionComesOutWrappedAndStopsTheRest()
        {
            messenger.Register("failing", () => { throw new InvalidOperationException("broken"); });
            messenger.Register("failing", () => calls.Add("after"));

            // The original exception arrives as the InnerException of a TargetInvocationException.
            var exception = Assert.Throws<TargetInvocationException>(() => messenger.NotifyColleagues("failing"));

            Assert.IsType<InvalidOperationException>(exception.InnerException);
            // The second callback never ran, because the first one threw and ended the dispatch.
            Assert.Empty(calls);
        }
    }
}
