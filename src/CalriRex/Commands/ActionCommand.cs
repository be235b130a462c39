/*
 * Adapts delegates to the three command base classes, so a view model can build a command from
 * lambdas instead of writing a subclass. Each class stores an execute delegate and a can-execute
 * delegate, and forwards the base class's DoExecute and DoCanExecute calls to them. Parameter
 * conversion, and the can-execute check made before running, stay in the base classes.
 */
using System;

namespace Cyteno.CalriRex.Commands
{
    public class ActionCommand : Command<object>
    {
        private readonly Action _executeAction;
        private readonly Func<bool>? _determineCanExecute;

        public ActionCommand(Action executeAction, Func<bool>? determineCanExecute = null)
        {
            _executeAction = executeAction;
            _determineCanExecute = determineCanExecute;
        }

        protected override void DoExecute(object parameter)
        {
            _executeAction();
        }

        protected override bool DoCanExecute(object parameter)
        {
            // A missing predicate means the command is always enabled; the parameter is dropped
            // because neither delegate takes one.
            return _determineCanExecute == null || _determineCanExecute();
        }
    }

    public class ActionCommandOfInt : CommandOfInt
    {
        private readonly Action<int?> _executeAction;
        private readonly Func<int?, bool> _determineCanExecute;

        public ActionCommandOfInt(Action<int?> executeAction, Func<int?, bool> determineCanExecute)
        {
            _executeAction = executeAction;
            _determineCanExecute = determineCanExecute;
        }

        /// <summary>
        /// Receives null whenever the bound parameter is not a boxed int, because the base class
        /// converts it that way.
        /// </summary>
        protected override void DoExecute(int? parameter)
        {
            _executeAction(parameter);
        }

        protected override bool DoCanExecute(int? parameter)
        {
            return _determineCanExecute(parameter);
        }
    }

    public class ActionCommand<TParameter> : Command<TParameter>
        where TParameter : class
    {
        private readonly Action<TParameter> _executeAction;
        private readonly Func<TParameter, bool> _determineCanExecute;

        public ActionCommand(Action<TParameter> executeAction, Func<TParameter, bool> determineCanExecute)
        {
            _executeAction = executeAction;
            _determineCanExecute = determineCanExecute;
        }

        protected override void DoExecute(TParameter parameter)
        {
            _executeAction(parameter);
        }

        protected override bool DoCanExecute(TParameter parameter)
        {
            return _determineCanExecute(parameter);
        }
    }
}
