/*
 * Pairs a cancellable step with the text shown in the progress window or logged if it fails; both
 * are fixed at construction.
 */
using System;
using System.Threading;

namespace UpgradeTasks
{
    class ActionDefinition
    {
        public ActionDefinition(Action<CancellationToken> action, string description)
        {
            Action = action;
            Description = description;
        }

        public Action<CancellationToken> Action { get; }
        public string Description { get; }
    }
}
