/*
 * Shell component that attaches this add-in's handlers to the existing Rename and Move actions in
 * Init and detaches them in Dispose. Each successful registration is recorded as an action-name
 * and handler pair, so Dispose removes exactly the handlers that were added. A handler whose
 * action, or the ActionManager itself, is missing is not recorded.
 */
namespace SydeLor.RGreatEx.Components
{
    using System.Collections.Generic;

    using JetBrains.ActionManagement;
    using JetBrains.ComponentModel;
    using JetBrains.Shell;
    using JetBrains.Util;

    using SydeLor.RGreatEx.Actions;

    [ShellComponentInterface(ProgramConfigurations.ALL)]
    [ShellComponentImplementation]
    internal sealed class ActionHandlerRegistrator : IShellComponent
    {
        /// <summary>
        /// Pairs of action name and handler, filled by Init and emptied by Dispose.
        /// </summary>
        private readonly List<Pair<string, IActionHandler>> registeredHandlers =
            new List<Pair<string, IActionHandler>>();

        public void Init()
        {
            this.AddHandler("Rename", new RenameResource());
            this.AddHandler("Move", new MoveStringToResource());
        }

        private void AddHandler(string actionName, IActionHandler handler)
        {
            // A null result means nothing was attached, so there is nothing to undo later.
            Pair<string, IActionHandler>? pair = RegisterHandler(actionName, handler);
            if (pair != null)
            {
                registeredHandlers.Add(pair.Value);
            }
        }

        public void Dispose()
        {
            if (registeredHandlers != null)
            {
                foreach (Pair<string, IActionHandler> pair in registeredHandlers)
                {
                    UnregisterHandler(pair.First, pair.Second);
                }

                registeredHandlers.Clear();
            }
        }

        /// <summary>
        /// Returns the pair to record, or null when ActionManager.Instance or the named action is
        /// absent.
        /// </summary>
        private static Pair<string, IActionHandler>? RegisterHandler(string actionName, IActionHandler handler)
        {
            Assertion.IsNotNullOrEmpty(actionName, "actionName");
            Assertion.IsNotNull(handler, "handler");
            if (ActionManager.Instance != null)
            {
                IUpdatableAction action = ActionManager.Instance.GetAction(actionName);
                if (action != null)
                {
                    action.AddHandler(handler);
                    return new Pair<string, IActionHandler>(actionName, handler);
                }
            }

            return null;
        }

        private static void UnregisterHandler(string actionName, IActionHandler handler)
        {
            Assertion.IsNotNullOrEmpty(actionName, "actionName");
            Assertion.IsNotNull(handler, "handler");

            if (ActionManager.Instance != null)
            {
                // The action is looked up again by name rather than kept from registration; if it
                // can no longer be found, RemoveHandler is not called.
                IUpdatableAction action = ActionManager.Instance.GetAction(actionName);
                if (action != null)
                {
                    action.RemoveHandler(handler);
                }
            }
        }
    }
}
