/*
 * Declares empty tab-selection marker interfaces and a callback that receives the selected
 * ItemBase.
 */
namespace com.xd.uicore.Tab
{
    public interface ISelectItem
    {
    }

    public interface ISelectManager
    {
    }

    public delegate void OnTabSelectedHandle(ItemBase item);
}
