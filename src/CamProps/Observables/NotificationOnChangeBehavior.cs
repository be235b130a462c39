/*
 * Chooses whether a value change raises a change notification.
 */
namespace Cyteno.CamProps.Observables
{
    public enum NotificationOnChangeBehavior
    {
        NotifyOnChange,

        DoNotNotify
    }
}
