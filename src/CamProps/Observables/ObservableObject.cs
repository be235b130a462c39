/*
 * Gives view models change notification: a SetValue overload stores a value only when it differs,
 * raises PropertyChanged under the calling property's name, and only then runs an optional handler
 * with no argument or with the new value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cyteno.CamProps.Observables;

/// <summary>
/// Base of the view models: SetValue stores a changed value, raises PropertyChanged for the calling
/// property, then calls the handler, and returns whether the value changed.
/// </summary>
public abstract class ObservableObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected bool SetValue<T>( ref T field, T value, [CallerMemberName] string propertyName = "" )
    {
        // Uses the type's default equality, so a repeated value returns false and raises no event.
        if ( EqualityComparer<T>.Default.Equals( field, value ) )
            return false;

        field = value;
        RaiseChanged( propertyName );
        return true;
    }

    protected bool SetValue<T>( ref T field, T value, Action changedHandler, [CallerMemberName] string propertyName = "" )
    {
        // propertyName is passed on explicitly; left out, CallerMemberName would fill in
        // "SetValue" instead of the property.
        if ( !SetValue( ref field, value, propertyName ) )
            return false;

        changedHandler();
        return true;
    }

    protected bool SetValue<T>( ref T field, T value, Action<T> changedHandler, [CallerMemberName] string propertyName = "" )
    {
        if ( !SetValue( ref field, value, propertyName ) )
            return false;

        changedHandler( value );
        return true;
    }

    /// <summary>
    /// Raises one event per name, in the order given.
    /// </summary>
    protected void RaiseChanged( params string[] propertyNames )
    {
        foreach ( var propertyName in propertyNames )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
}
