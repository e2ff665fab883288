using EvleTix.Notifications.Policies;
using EvleTix.Notifications.Presenters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvleTix.Notifications
{
    /// <summary>
    /// Routes each notification through global, per-type and per-presenter policies before handing
    /// it to each registered presenter.
    /// </summary>
    internal class NotificationDispatcher
    {
        public static NotificationDispatcher Instance { get; }
        private readonly List<INotificationPresenter> _presenters = new List<INotificationPresenter>();
        private readonly List<INotificationPolicy> _globalPolicies = new List<INotificationPolicy>();
        private readonly Dictionary<Type, List<INotificationPolicy>> _typePolicies = new Dictionary<Type, List<INotificationPolicy>>();
        private readonly Dictionary<INotificationPresenter, List<INotificationPolicy>> _presenterPolicies = new Dictionary<INotificationPresenter, List<INotificationPolicy>>();

        /// <summary>
        /// Static constructor which dostantiates instance and subscribes presenter and policies.
        /// </summary>
        static NotificationDispatcher()
        {
            // Instance must be assigned before the calls below, because they are made through it.
            Instance = new NotificationDispatcher();

            // Only the balloon presenter is registered here; any other presenter shows nothing
            // until added through AddPresenter.
            INotificationPresenter iconPopPresenter = new BalloonNotificationPresenter();
            Instance.AddPresenter(iconPopPresenter);

            // The suppress-time policy is tied to this one presenter instance, so it throttles
            // balloons without affecting presenters added later.
            INotificationPolicy suppressInterval = new SuppressTimePolicy();
            Instance.AddPolicy(suppressInterval, iconPopPresenter);
        }

        /// <summary>
        /// Add policy that is applied for all presenters.
        /// </summary>
        /// <param name="policy"></param>
        public void AddPolicy(INotificationPolicy policy)
        {
            _globalPolicies.Add(policy);
        }

        /// <summary>
        /// Add policy which applied for presenters of a given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="policy"></param>
        public void AddPolicy<T>(INotificationPolicy policy) where T : INotificationPresenter
        {
            // Keyed by the exact type; a policy added for a base type or interface never matches,
            // because Dispatch looks up presenter.GetType().
            Type t = typeof(T);
            List<INotificationPolicy> p;

            if (!_typePolicies.TryGetValue(t, out p))
            {
                p = new List<INotificationPolicy>();
                _typePolicies[t] = p;
            }

            p.Add(policy);
        }

        /// <summary>
        /// Add policy which is applied for a given presenter.
        /// </summary>
        /// <param name="policy"></param>
        /// <param name="presenter"></param>
        public void AddPolicy(INotificationPolicy policy, INotificationPresenter presenter)
        {
            // Keyed by presenter instance, so the presenter's own equality decides which list
            // applies.
            List<INotificationPolicy> p;//policies list

            if (!_presenterPolicies.TryGetValue(presenter, out p))
            {
                p = new List<INotificationPolicy>();
                _presenterPolicies[presenter] = p;
            }
            p.Add(policy);
        }

        /// <summary>
        /// Add notifications presenter.
        /// </summary>
        /// <param name="presenter"></param>
        public void AddPresenter(INotificationPresenter presenter)
        {
            _presenters.Add(presenter);
        }

        /// <summary>
        /// Shows a notification with regards to set policies and (un)subscribed presenters
        /// </summary>
        /// <param name="notification"></param>
        public void Dispatch(INotification notification)
        {
            // A false global answer stops the notification for every presenter.
            if (!ApplyGlobalPolicies(notification))
                return;

            foreach (INotificationPresenter presenter in _presenters)
            {
                // Both answers are computed before the check, so presenter policies run even when
                // a type policy refused; a stateful policy such as SuppressTimePolicy then records
                // a showing that never happened.
                bool typePolicyAnswer = ApplyTypePolicies(notification, presenter.GetType());
                bool presenterPolicyAnswer = ApplyPresenterPolicies(notification, presenter);

                if (typePolicyAnswer && presenterPolicyAnswer)
                {
                    presenter.Show(notification);
                }
            }
        }

        /// <summary>
        /// Applies global policies i.e. those that are applied for all presenters
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        private bool ApplyGlobalPolicies(INotification notification)
        {
            return ApplyPolicies(notification, _globalPolicies);
        }

        /// <summary>
        /// Applies policies attached to presenters of the given type.
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="presenterType"></param>
        /// <returns></returns>
        private bool ApplyTypePolicies(INotification notification, Type presenterType)
        {
            // A presenter type with no registered list counts as allowed.
            return !_typePolicies.ContainsKey(presenterType) || ApplyPolicies(notification, _typePolicies[presenterType]);
        }

        /// <summary>
        /// Applies policies for the given presenter.
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="presenter"></param>
        /// <returns></returns>
        private bool ApplyPresenterPolicies(INotification notification, INotificationPresenter presenter)
        {
            return !_presenterPolicies.ContainsKey(presenter) || ApplyPolicies(notification, _presenterPolicies[presenter]);
        }

        /// <summary>
        /// Applies policies from the given list.
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="policies"></param>
        /// <returns></returns>
        private bool ApplyPolicies(INotification notification, List<INotificationPolicy> policies)
        {
            // All stops at the first refusal, so later policies in the list are not consulted; an
            // empty list allows.
            return policies.All(p => p.ShouldShow(notification));
        }
    }
}
