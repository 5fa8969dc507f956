/*
 * Common base of every view model. It raises PropertyChanged and serves IDataErrorInfo from the
 * results that ValidationErrorMessage gives. Each name passed to NotifyPropertyChanged or
 * NotifyPropertiesChanged is validated first and its result stored in _validationMessages, so a
 * binding that re-reads the indexer on the change sees the new message. The names in
 * DefaultValidationProperties are validated again each time DoValidationMessagesExist or
 * DoValidationErrorsExist is asked, so fields the user never touched still count. It also keeps
 * the default parameter table that the tabs fill in AssignDefaultParameters and read back on reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Resources
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// How serious a validation result is. A Warning (e.g. an empty required field) keeps a tab
        /// incomplete; an Error also blocks saving.
        /// </summary>
        public enum ValidationResultType
        {
            Warning,
            Error
        }

        /// <summary>
        /// One validation result: its type and the text shown to the user (a Warning may have none).
        /// </summary>
        public struct ValidationResultTypeAndMessage
        {
            public ValidationResultType ValidationResultType { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Stored validation results, keyed by property name. A property that passes has no entry.
        /// </summary>
        protected Dictionary<string, ValidationResultTypeAndMessage?> _validationMessages = new Dictionary<string, ValidationResultTypeAndMessage?>();

        /// <summary>
        /// Default values by parameter name, as text. Kept across calls of AssignDefaultParameters,
        /// so a name that is not set again keeps its earlier default.
        /// </summary>
        private readonly Dictionary<string, string> _defaultParameters = new Dictionary<string, string>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs an action on the UI thread; the view that owns the view model sets it.
        /// </summary>
        public Action<Action> UIAction { get; set; }

        /// <summary>
        /// Names of the properties validated whether or not they were ever notified.
        /// </summary>
        public virtual string[] DefaultValidationProperties => new string[0];

        /// <summary>
        /// The view models report errors per property only.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// The stored message for the property, or null when it has none.
        /// </summary>
        public string this[string propertyName] => _validationMessages.ContainsKey(propertyName) ? _validationMessages[propertyName]?.Message : null;

        /// <summary>
        /// Works out the validation result of one property; null when it passes.
        /// </summary>
        public virtual ValidationResultTypeAndMessage? ValidationErrorMessage(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// True when any warning or error is stored.
        /// </summary>
        public bool DoValidationMessagesExist()
        {
            ValidateDefaultProperties();
            return _validationMessages.Values.Any(x => x.HasValue);
        }

        /// <summary>
        /// True when any error is stored; warnings do not count.
        /// </summary>
        public bool DoValidationErrorsExist()
        {
            ValidateDefaultProperties();
            return _validationMessages.Values.Any(x => x.HasValue && x.Value.ValidationResultType == ValidationResultType.Error);
        }

        /// <summary>
        /// Drops the stored result of the property.
        /// </summary>
        protected void ClearValidationProperty(string propertyName)
        {
            _validationMessages.Remove(propertyName);
        }

        /// <summary>
        /// Validates the property, stores its result, then raises PropertyChanged for it.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            ValidateProperty(propertyName);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Same as NotifyPropertyChanged, with the name taken from an expression such as () => Name.
        /// </summary>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            NotifyPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Calls NotifyPropertyChanged for each name, in order.
        /// </summary>
        public void NotifyPropertiesChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                NotifyPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Fills the default parameters; overrides call the base first and then set their own.
        /// </summary>
        protected virtual void AssignDefaultParameters()
        {
        }

        /// <summary>
        /// The default stored under the name, or null when none was set.
        /// </summary>
        protected string GetDefaultParameter(string name)
        {
            return _defaultParameters.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>
        /// Stores (or replaces) the default under the name.
        /// </summary>
        protected void SetDefaultParameter(string name, string value)
        {
            _defaultParameters[name] = value;
        }

        private void ValidateProperty(string propertyName)
        {
            var result = ValidationErrorMessage(propertyName);
            if (result.HasValue)
            {
                _validationMessages[propertyName] = result;
            }
            else
            {
                _validationMessages.Remove(propertyName);
            }
        }

        private void ValidateDefaultProperties()
        {
            foreach (var propertyName in DefaultValidationProperties ?? new string[0])
            {
                ValidateProperty(propertyName);
            }
        }
    }
}
