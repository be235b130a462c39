/*
 * Base classes for WPF commands whose work is asynchronous. ExecuteAsync checks CanExecute, sets a
 * busy flag, runs the before hook, awaits the subclass's DoExecute and runs the after hook. It
 * asks the CommandManager to requery before and after the work, so bound controls see the busy
 * state while the work runs. The busy flag makes CanExecute false meanwhile, so a second Execute
 * issued during the work returns without running. The two classes differ in where failures end up:
 * the parameterless one logs them inside ExecuteAsync, while the generic one lets them fault the
 * task.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Cyteno.CamProps.Helpers;

namespace Cyteno.CalriRex.Commands
{
    public abstract class AsyncCommand : IAsyncCommand
    {
        private bool _isExecuting;

        protected abstract Task DoExecute();

        protected abstract bool DoCanExecute();

        public void Execute(object parameter)
        {
            // The task is discarded; exceptions from the hooks and from DoExecute are already
            // logged inside ExecuteAsync.
            _ = ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            try
            {
                _isExecuting = true;

                OnBeforeDoExecute();

                CommandManager.InvalidateRequerySuggested();
                await DoExecute();
                CommandManager.InvalidateRequerySuggested();

                // Skipped when DoExecute throws, so the after hook only sees runs that completed.
                OnAfterDoExecute();
            }
            catch (Exception exception)
            {
                _ = Logger.Log(exception.GetType().Name + ": " + exception.GetMessage());
            }
            finally
            {
                _isExecuting = false;
            }
        }

        protected virtual void OnBeforeDoExecute()
        {
        }

        protected virtual void OnAfterDoExecute()
        {
        }

        public bool CanExecute(object parameter)
        {
            // The parameter is ignored; only the busy flag and the subclass decide.
            return !_isExecuting && DoCanExecute();
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }

    /// <summary>
    /// Unlike the parameterless version, exceptions are not caught here. They fault the task
    /// returned by ExecuteAsync, and Execute logs them.
    /// </summary>
    public abstract class AsyncCommand<TParameter> : IAsyncCommand
    {
        private bool _isExecuting;

        protected abstract Task DoExecute(TParameter? parameter);

        protected abstract bool DoCanExecute(TParameter? parameter);

        /// <summary>
        /// Async void lets this await the work and log a failure; the caller of Execute never sees
        /// the exception.
        /// </summary>
        public async void Execute(object? parameter)
        {
            try
            {
                await ExecuteAsync(parameter);
            }
            catch (Exception exception)
            {
                _ = Logger.Log(exception);
            }
        }

        public async Task ExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            try
            {
                _isExecuting = true;
                // Null becomes default(TParameter), and any other value is cast directly. A value
                // of another type would throw InvalidCastException, but CanExecute has already
                // made the same cast and thrown first.
                var typedParameter = parameter == null ? default : (TParameter)parameter;
                OnBeforeDoExecute(typedParameter);

                CommandManager.InvalidateRequerySuggested();
                await DoExecute(typedParameter);
                CommandManager.InvalidateRequerySuggested();

                OnAfterDoExecute(typedParameter);
            }
            finally
            {
                _isExecuting = false;
            }
        }

        protected virtual void OnBeforeDoExecute(TParameter? parameter)
        {
        }

        protected virtual void OnAfterDoExecute(TParameter? parameter)
        {
        }

        public bool CanExecute(object? parameter)
        {
            return !_isExecuting && DoCanExecute(parameter == null ? default : (TParameter)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
