/*
 * Base classes that implement WPF's ICommand on top of two abstract methods, DoExecute and
 * DoCanExecute. Each Execute first asks CanExecute and does nothing when it returns false, so
 * subclasses can rely on the predicate having passed. The three variants differ only in how the
 * untyped command parameter reaches the subclass: it is ignored, read as a nullable int, or
 * converted to a class type. CanExecuteChanged is tied to CommandManager.RequerySuggested, so WPF
 * re-queries all of these commands together and none raises its own event.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Cyteno.CalriRex.Commands
{
    public abstract class Command : ICommand
    {
        protected abstract void DoExecute();

        protected abstract bool DoCanExecute();

        /// <summary>
        /// Explicit, so code holding the concrete type calls the parameterless Execute, and
        /// ICommand's parameter is dropped.
        /// </summary>
        void ICommand.Execute(object? parameter)
        {
            Execute();
        }

        public void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            DoExecute();
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        bool ICommand.CanExecute(object? parameter)
        {
            return CanExecute();
        }

        public bool CanExecute()
        {
            return DoCanExecute();
        }
    }

    public abstract class CommandOfInt : ICommand
    {
        protected abstract void DoExecute(int? parameter);

        protected abstract bool DoCanExecute(int? parameter);

        public void Execute(object? parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            // Only a boxed int passes the pattern; a string such as "3" from XAML, or any other
            // value, arrives as null.
            DoExecute(parameter is int value ? value : null);
        }

        public bool CanExecute(object? parameter)
        {
            return DoCanExecute(parameter is int value ? value : null);
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }

    public abstract class Command<TParameter> : ICommand
        where TParameter : class
    {
        protected abstract void DoExecute(TParameter? parameter);

        protected abstract bool DoCanExecute(TParameter? parameter);

        /// <summary>
        /// Strings that are not already a T are parsed by the type's TypeConverter in the invariant
        /// culture, so XAML parameter text can target a class type. Other values use "as", giving
        /// null on a type mismatch.
        /// </summary>
        private T? GetValue<T>(object? valueAsObject) where T : class
        {
            return valueAsObject is string valueAsString && valueAsObject is not T
                ? (T?)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(valueAsString)
                : valueAsObject as T;
        }

        public void Execute(object? parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            // GetValue runs again here after CanExecute already ran it, so a string parameter is
            // converted twice per execution.
            DoExecute(GetValue<TParameter>(parameter));
        }

        public bool CanExecute(object? parameter)
        {
            return DoCanExecute(GetValue<TParameter>(parameter));
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
