/*
 * Reasons a binding can be rejected, with None as the zero default.
 */
namespace InControl
{
    public enum BindingSourceRejectionType
    {
        None,
        DuplicateBindingOnAction,
        DuplicateBindingOnActionSet
    }
}
