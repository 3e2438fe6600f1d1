/*
 * Declares a parameterless callback type for list changes; it carries no data.
 */
namespace com.xd.uicore.List
{
    public delegate void ListChangeHandler();
}
