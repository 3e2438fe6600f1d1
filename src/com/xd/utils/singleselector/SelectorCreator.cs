/*
 * Static factories that return either a plain SingleSelector or one bound to a ScrollViewList,
 * which re-applies selection after each list update.
 */
using com.xd.uicore.List;

namespace com.xd.utils.singleselector
{
	public class SelectorCreator
	{
		public SelectorCreator()
		{
		}
		/**
		 * 构建单选器
		 */
		public static ISingleSelector createSingleCreator<T>() where T : ISelectable
		{
			return new SingleSelector();
		}
		/**
		 * 构建滚动列表单选器
		 */
		public static ISingleSelector createScrollListSingleCreator<T>(ScrollViewList<T> scrollList) where T : uicore.List.ItemScrollViewBase,ISelectable
		{
			return new ScrollListSingleSelector<T> (scrollList);
		}
		
	}
}
