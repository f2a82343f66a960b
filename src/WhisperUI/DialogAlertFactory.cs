/*
 * Keeps a registry that maps type keys to dialog alerts, plus an alert that forwards StartDialog
 * to a delegate. Create returns null for a key that was never registered. Register ignores empty
 * keys and null alerts, and replaces any alert already stored under the same key.
 */
using System;
using System.Collections.Generic;

namespace WhisperUI
{
    public class DialogAlertFactory : IDialogAlertFactory
    {

        private Dictionary<string, IDialogAlert> ls = new Dictionary<string, IDialogAlert>();
        public IDialogAlert Create(string type)
        {
            if (ls.ContainsKey(type))
                return ls[type];

            return null;
        }

        public void Register(string type, IDialogAlert alert)
        {
            if (type.IsNotEmptyItems() && alert != null)
                ls[type] = alert;
        }
    }
    public class SimpleIDialogAlert : IDialogAlert
    {
        private readonly Action<string, string, string, string, Action, Action> _action;
        public SimpleIDialogAlert(Action<string, string, string, string, Action, Action> action)
        {
            _action = action;
        }

        public void StartDialog(string title, string message, string yes, string no, Action yesCallback, Action noCallback)
        {
            // All six arguments are passed on unchanged; a null delegate makes this call throw.
            _action.Invoke(title, message, yes, no, yesCallback, noCallback);
          
        }
    }
}
