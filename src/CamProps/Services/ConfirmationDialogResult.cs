/*
 * Cancel is zero, so an unset result defaults to Cancel.
 */
namespace Cyteno.CamProps.Services
{
    public enum ConfirmationDialogResult
    {
        Cancel,
        Yes,
        No
    }
}
