using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace FP.Core
{
    /// <summary>
    /// Description: A simple message bus for posting events to all
    /// registered objects.
    /// Why: Decouples components by allowing them to communicate through a central 
    /// mediator instead of direct references.
    /// How: Maintains a thread-safe dictionary of registered methods (weak references) keyed by message name.
    /// </summary>
    public class Messenger
    {
        /// <summary>
        /// Holds every subscription. All access to it goes through its own lock, so Register and
        /// NotifyColleagues may be called from different threads.
        /// </summary>
        private readonly SubscriptionStore subscriptionStore;

        public Messenger()
        {
            subscriptionStore = new SubscriptionStore();
        }

        #region

        /// <summary>
        /// Description: Registers a callback method to be executed when a message is received.
        /// Why: Allows subscribers to listen for specific messages.
        /// How: Passes the callback to the core registration method with no parameter type.
        /// </summary>
        /// <param name="message">The event name or message identifier to listen for.</param>
        /// <param name="callback">The method to execute upon message receipt.</param>
        public void Register(string message, Action callback)
        {
            RegisterCallback(message, callback, null);
        }

        /// <summary>
        /// Description: Registers a generic callback method to be executed when a message is received.
        /// Why: Allows subscribers to listen for specific messages carrying strongly-typed parameters.
        /// How: Passes the callback and the generic Type T to the core registration method.
        /// </summary>
        /// <typeparam name="T">The type of the parameter expected by the callback.</typeparam>
        /// <param name="message">The event name or message identifier to listen for.</param>
        /// <param name="callback">The method to execute upon message receipt.</param>
        public void Register<T>(string message, Action<T> callback)
        {
            RegisterCallback(message, callback, typeof(T));
        }

        /// <summary>
        /// Description: Core registration logic to associate a callback with a specific message and parameter type.
        /// Why: Consolidates validation and registration logic for both parameterized and non-parameterized callbacks.
        /// How: Validates inputs, extracts target and method information, and delegates storage to the internal thread-safe store.
        /// </summary>
        /// <param name="message">The event name or message identifier.</param>
        /// <param name="callback">The callback delegate to be executed.</param>
        /// <param name="parameterType">The expected parameter type of the delegate, or null if none.</param>
        private void RegisterCallback(string message, Delegate callback, Type parameterType)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("message must not be empty");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback must not be null");
            }

            VerifyMessageType(message, parameterType);

            // Target and Method are stored apart from the delegate so the messenger keeps no
            // strong reference to the subscriber. Target is null for a static method.
            subscriptionStore.AddSubscriber(message, callback.Target, callback.Method, parameterType);
        }

        #endregion

        #region
        /// <summary>
        /// Description: Validates that an incoming message name does not conflict with existing registrations based on parameter types.
        /// Why: Prevents runtime errors by ensuring consistent parameter signatures for a given message.
        /// How: In debug mode only, checks the stored type of the message and throws an exception if it differs from the requested type.
        /// </summary>
        /// <param name="message">The event name or message identifier being evaluated.</param>
        /// <param name="parameterType">The expected parameter type of the incoming message.</param>
        [Conditional("DEBUG")]
        private void VerifyMessageType(string message, Type parameterType)
        {
            Type registeredType = null;
            if (subscriptionStore.TryGetMessageType(message, out registeredType))
            {
                if (registeredType != null && parameterType != null)
                {
                    if (!registeredType.Equals(parameterType))
                    {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The registered message ({0}) types do not match. Previously: {1} Currently: {2}", message, registeredType.FullName, parameterType.FullName));
                    }
                }
                else if (registeredType != parameterType)
                {
                    throw new TargetParameterCountException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The registered message ({0}) types do not match. Previously: {1} Currently: {2}", message, registeredType == null ? 0 : 1, parameterType == null ? 0 : 1));
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// Description: Publishes a message with a parameter to all registered colleagues.
        /// Why: Allows the core service to broadcast state or events to UI components.
        /// How: Validates inputs, checks type consistency, retrieves valid handlers from storage, and invokes them with the provided parameter.
        /// </summary>
        /// <param name="message">The event name or message identifier.</param>
        /// <param name="parameter">The data payload to pass to the subscribers.</param>
        public void NotifyColleagues(string message, object parameter)
        {
            Type registeredType;
            List<Delegate> callbacks;
            // Holds the payload so one bound method can be handed to ForEach for every callback.
            ParameterInvoker invoker = new ParameterInvoker();
            invoker.parameter = parameter;
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("message must not be empty");
            }

            // Only the first stored subscription's type is checked. If that subscription was
            // registered without a parameter, publishing with one throws before any callback runs.
            if (subscriptionStore.TryGetMessageType(message, out registeredType) && registeredType == null)
            {
                throw new TargetParameterCountException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Callbacks parameter count for message \"{0}\" do not match! Please use same amount of parameters!", message));
            }

            // The list is a snapshot built under the store's lock, so callbacks run outside the
            // lock and may register more subscribers without deadlock. If the message has no
            // subscribers the result is null and nothing is published.
            callbacks = subscriptionStore.GetDelegates(message);
            if (callbacks != null)
            {
                // Runs in registration order. An exception thrown inside a callback comes out of
                // DynamicInvoke wrapped in TargetInvocationException, and the remaining callbacks
                // are skipped. A payload of the wrong type makes DynamicInvoke throw
                // ArgumentException.
                callbacks.ForEach(new Action<Delegate>(invoker.Invoke));
            }
        }
        #endregion

        #region
        /// <summary>
        /// Description: Publishes a message without data to all registered colleagues.
        /// Why: Allows the core service to broadcast state or events to UI components without requiring a parameter.
        /// How: Validates inputs, ensures no type mismatch exists for the message, retrieves valid handlers, and invokes them without parameters.
        /// </summary>
        /// <param name="message">The event name or message identifier.</param>
        public void NotifyColleagues(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("message must not be empty");
            }

            Type registeredType;
            // A message whose first subscription expects a parameter cannot be published without
            // one.
            if (subscriptionStore.TryGetMessageType(message, out registeredType) && registeredType != null)
            {
                throw new TargetParameterCountException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Callbacks parameter count for message \"{0}\" do not match! Please use same amount of parameters!", registeredType.FullName));
            }

            List<Delegate> callbacks = subscriptionStore.GetDelegates(message);
            if (callbacks != null)
            {
                // Same ordering and exception rules as the parameterised overload: the first
                // exception stops the rest.
                callbacks.ForEach(InvokeWithoutParameter);
            }
        }

        #endregion

        #region
        /// <summary>
        /// Description: Executes a delegate by invoking its DynamicInvoke method with no parameters.
        /// Why: Used as the action for non-parameterized message notification.
        /// How: Directly invokes the provided delegate passing an empty array of parameters.
        /// </summary>
        /// <param name="callback">The delegate instance to execute.</param>
        private static void InvokeWithoutParameter(Delegate callback)
        {
            // The array is empty because the stored delegate type is Action, which takes no
            // arguments.
            callback.DynamicInvoke(new Object[] { });
        }
        #endregion

        /// <summary>
        /// Maps a message name to its subscriptions. Entries whose targets have been collected are
        /// removed only when GetDelegates runs.
        /// </summary>
        private class SubscriptionStore
        {
            private readonly Dictionary<string, List<WeakSubscription>> subscribers;

            internal SubscriptionStore()
            {
                subscribers = new Dictionary<string, List<WeakSubscription>>();
            }

            /// <summary>
            /// Description: Registers a weak reference method listener for a given message name.
            /// Why: Enables objects to subscribe to notifications while preventing memory leaks via weak references.
            /// How: Acquires a lock on the internal dictionary, adds a new list if the message doesn't exist, and stores the target object, method info, and parameter type.
            /// </summary>
            /// <param name="message">The string identifier for the message.</param>
            /// <param name="target">The target object or instance containing the method.</param>
            /// <param name="method">The reflection method info to be invoked.</param>
            /// <param name="parameterType">The type of the parameter expected by the method, or null.</param>
            internal void AddSubscriber(string message, object target, MethodInfo method, Type parameterType)
            {
                if (message == null)
                {
                    throw new ArgumentNullException("message");
                }

                if (method == null)
                {
                    throw new ArgumentNullException("method");
                }

                // The list is created and added to inside the same lock, so two threads
                // registering a new message cannot each create a list.
                lock (subscribers)
                {
                    if (!subscribers.ContainsKey(message))
                    {
                        subscribers[message] = new List<WeakSubscription>();
                    }

                    // Duplicates are not detected. Registering the same callback twice stores two
                    // entries, and it then runs twice per publish.
                    subscribers[message].Add(new WeakSubscription(target, method, parameterType));
                }
            }

            /// <summary>
            /// Description: Retrieves all active delegate instances and removes dead references for a specific message.
            /// Why: Supplies valid callbacks while automatically dropping methods whose target objects have been collected.
            /// How: Locks the dictionary, iterates through the listeners in reverse, reconstructs delegates, removes dead targets, and returns a reversed list of valid delegates.
            /// </summary>
            /// <param name="message">The string identifier for the message.</param>
            /// <returns>A list of valid delegates subscribed to the message, or null if the message has no subscribers.</returns>
            internal List<Delegate> GetDelegates(string message)
            {
                if (message == null)
                {
                    throw new ArgumentNullException("message");
                }

                List<Delegate> delegates;
                List<WeakSubscription> subscriptions;
                int index;
                WeakSubscription subscription;
                Delegate callback;
                lock (subscribers)
                {
                    if (!subscribers.ContainsKey(message))
                    {
                        return null;
                    }

                    subscriptions = subscribers[message];
                    delegates = new List<Delegate>(subscriptions.Count);
                    // Walking from the end means a Remove does not shift indexes that have not
                    // been visited yet.
                    for (index = subscriptions.Count - 1; index > -1; index--)
                    {
                        subscription = subscriptions[index];
                        if (subscription != null)
                        {
                            callback = subscription.CreateDelegate();
                            if (callback != null)
                            {
                                delegates.Add(callback);
                            }
                            else
                            {
                                // Colleague is Dead
                                subscriptions.Remove(subscription);
                            }
                        }
                    }

                    // Maybe the list is empty now, so remove it
                    if (subscriptions.Count == 0)
                    {
                        // Dropping the empty list makes TryGetMessageType report false. The next
                        // registration for this message then sets its parameter type afresh.
                        subscribers.Remove(message);
                    }
                }
                // The loop collected callbacks last to first, so reversing restores registration
                // order. For example, registered A, B, C are collected as C, B, A and returned as
                // A, B, C.
                delegates.Reverse();
                return delegates;
            }

            /// <summary>
            /// Description: Checks if a message is registered and retrieves the expected parameter type.
            /// Why: Used to ensure payload compatibility before raising an event and to validate new registrations.
            /// How: Locks the dictionary, attempts to get the list, and if it has entries, outputs the type of the first listener and returns true.
            /// </summary>
            /// <param name="message">The string identifier for the message.</param>
            /// <param name="parameterType">Outputs the expected parameter type.</param>
            /// <returns>True if the message has active subscribers, otherwise false.</returns>
            internal bool TryGetMessageType(string message, out Type parameterType)
            {
                if (message == null)
                {
                    throw new ArgumentNullException("message");
                }

                parameterType = null;
                List<WeakSubscription> subscriptions;
                lock (subscribers)
                {
                    if (!subscribers.TryGetValue(message, out subscriptions) || subscriptions.Count == 0)
                    {
                        return false;
                    }

                    // The first stored entry alone decides the message's type, and entries are not
                    // pruned here.
                    parameterType = subscriptions[0].MessageType;
                    return true;
                }
            }
        }

        /// <summary>
        /// Keeps the subscriber only through a WeakReference, so registering alone does not keep it
        /// alive.
        /// </summary>
        private class WeakSubscription
        {
            internal readonly Type MessageType;
            private readonly Type delegateType;
            private readonly MethodInfo method;
            private readonly WeakReference targetReference;

            internal WeakSubscription(object target, MethodInfo method, Type parameterType)
            {
                // Target reference is null if it's a static method
                if (target == null)
                {
                    targetReference = null;
                }
                else
                {
                    targetReference = new WeakReference(target);
                }

                this.method = method;
                MessageType = parameterType;

                if (parameterType == null)
                {
                    // A subscription without a parameter type is rebuilt as a plain Action.
                    delegateType = typeof(Action);
                }
                else
                {
                    // Setup a delegate type
                    delegateType = typeof(Action<>).MakeGenericType(parameterType);
                }
            }

            /// <summary>
            /// Description: Resolves the weak reference to reconstruct an executable delegate.
            /// Why: Provides callable action instances while maintaining weak references; static methods bypass target checks.
            /// How: For static methods, directly creates a delegate. For instance methods, attempts to resolve the weak reference target; returns null if the target has been garbage collected.
            /// </summary>
            /// <returns>The executable Delegate, or null if the target object was collected.</returns>
            internal Delegate CreateDelegate()
            {
                if (targetReference == null)
                {
                    // A static method has no target to lose, so its delegate is always returned
                    // and the subscription is never pruned.
                    return Delegate.CreateDelegate(delegateType, method);
                }

                // Target is read once into a local, which holds the object for the rest of this
                // call so it cannot be collected after the null check.
                object target = targetReference.Target;
                if (target != null)
                {
                    return Delegate.CreateDelegate(delegateType, target, method);
                }

                // Null tells GetDelegates that the subscriber has been collected so it removes the
                // entry.
                return null;
            }
        }

        /// <summary>
        /// Carries one payload into ForEach, which accepts only a single-argument action.
        /// </summary>
        private sealed class ParameterInvoker
        {
            public object parameter;

            public ParameterInvoker()
            {
            }

            public void Invoke(Delegate action)
            {
                // The payload is wrapped in a one-element array, so a null payload is still passed
                // as a single argument.
                action.DynamicInvoke(new[] { parameter });
            }
        }
    }
}
