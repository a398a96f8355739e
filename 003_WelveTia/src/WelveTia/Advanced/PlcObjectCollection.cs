using System.Collections.ObjectModel;

namespace WelveTia.Advanced {

    /// <summary>
    /// 表示 <see cref="PlcObject"/> 对象的强类型集合。
    /// </summary>
    public class PlcObjectCollection : KeyedCollection<PlcName, PlcObject> {

        /// <summary>
        /// 初始化 <see cref="PlcObjectCollection"/> 类的新实例。
        /// </summary>
        public PlcObjectCollection() {
        }

        /// <summary>
        /// 从指定元素中提取集合项的键。
        /// </summary>
        /// <param name="item">从中提取键的元素。</param>
        /// <returns>指定元素的键。</returns>
        protected override PlcName GetKeyForItem(PlcObject item) {
            // Objects are keyed by Name. KeyedCollection throws when a second object with an equal
            // name is added.
            ArgumentGuard.ValidateNotNull(item, "item", false);
            return item.Name;
        }
    }
}
